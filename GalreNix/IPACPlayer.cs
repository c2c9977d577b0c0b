using System;
using System.Runtime.InteropServices;

namespace GalreNix
{
    public class IPACPlayer
    {
        private const string Path = "WWAPlaySDK.dll";

        [DllImport(Path, EntryPoint = "IPAC_PLAYER_Init", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int IPAC_PLAYER_Init();

        [DllImport(Path, EntryPoint = "IPAC_PLAYER_Cleanup", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int IPAC_PLAYER_Cleanup();

        [DllImport(Path, EntryPoint = "IPAC_PLAYER_GetPort", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int IPAC_PLAYER_GetPort(int port, IntPtr hWnd);

        [DllImport(Path, EntryPoint = "IPAC_PLAYER_FreePort", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int IPAC_PLAYER_FreePort(int port);

        [DllImport(Path, EntryPoint = "IPAC_PLAYER_Play", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int IPAC_PLAYER_Play(int port);

        [DllImport(Path, EntryPoint = "IPAC_PLAYER_Stop", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int IPAC_PLAYER_Stop(int port);

        [DllImport(Path, EntryPoint = "IPAC_PLAYER_InputData", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int IPAC_PLAYER_InputData(int port, IntPtr pBuffer, uint dwBufSize);

        [DllImport(Path, EntryPoint = "IPAC_PLAYER_CaptureOnePicture", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int IPAC_PLAYER_CaptureOnePicture(int port, string filename);
    }
}
