using System;
using System.Runtime.InteropServices;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
	public struct Player_Info_V_1_x
	{
		public int curr_player_state;
		public E_ERROR error;
		public byte repeat;
		public byte file_exist;
		public byte downloading;
		public byte tag;
		public int dl_percentage;
		public int duration;
		public int pos;
		public int vol;
		public int play_count;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
		public string file_name;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
		public Byte[] ver;
		public int num_song;
		public uint free_disk;

		public int index;
	}

	// The heartbeat of a speaker before V1.0 (PrireRaSpeakUdpSender tells it by its size): Player_Info_V_1_x without
	// the fields marked new in V1.x (ver, num_song, free_disk, index).
	public struct Player_Info
	{
		public int curr_player_state;
		public E_ERROR error;
		public byte repeat;
		public byte file_exist;
		public byte downloading;
		public byte tag;
		public int dl_percentage;
		public int duration;
		public int pos;
		public int vol;
		public int play_count;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
		public string file_name;
	}
}
