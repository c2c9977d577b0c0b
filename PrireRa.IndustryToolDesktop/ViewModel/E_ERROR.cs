namespace PrireRa.IndustryToolDesktop.ViewModel
{
	internal enum SUB_COMMAND
	{
		GET_DEVICE_INFO = 1,
		GET_DEVICE_NET_ADDR = 2,

		GET_DEVICE_TIME = 9,
		SET_DEVICE_TIME = 137,

		CONTROL = 0x31,
		GET_DEVICE_STATUS = 85,
		GET_SD_INFO = 89,
		REALPLAY_CONTROL = 112,
		AERIAL_PHOTO = 129,
		PTZ_CONTROL = 0x31
	}

	public enum Result
	{
		Succeeded,
		Timeout,
		Failed,
		Repeat,
		ErrorFromCamera,
		UnknownFromCamera
	}

	public enum SDState
	{
		Unknown,
		None,
		NotFull,
		Full
	}

	public enum SDCardStatus
	{
		None,
		Inserted,
		Loaded,
		InsertedAndLoaded
	}

	// The error a speaker player reports (Player_Info_V_1_x.error); no member is named anywhere.
	public enum E_ERROR
	{
	}

	// A speaker player's state (low four bits of Player_Info.curr_player_state; the high four, the circle mode); no member is named anywhere.
	public enum E_PLAYER_STATE
	{
	}
}
