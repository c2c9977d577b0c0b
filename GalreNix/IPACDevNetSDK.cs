/*
 * Declares P/Invoke bindings to the native IPACDevNetSDK.dll, plus the byte-packed structures,
 * callbacks and PTZ command codes those calls exchange. Every export uses the standard-call
 * convention and, except GetConfig, ANSI strings with exact entry-point names. As RealCamera uses
 * it, the flow is Init once, Login for a user ID, RealPlay with that ID and a STREAM_CALLBACK for
 * a real-play handle, then StopRealPlay, Logout and Cleanup. IDs and handles are plain ints owned
 * by the native side, and each structure must match the native byte layout field for field.
 */
using System;
using System.Runtime.InteropServices;

namespace GalreNix
{
    public class IPACDevNetSDK
    {
        /// <summary>
        /// A bare file name, so the library is found through the normal Windows DLL search order,
        /// such as the executable's folder.
        /// </summary>
        private const string Path = "IPACDevNetSDK.dll";
        private const int NAME_LEN = 16;
        private const int PASSWD_LEN = 16;
        private const int SERIALNO_LEN = 16;

        #region Native methods

        /// <summary>
        /// Sets up the library before other exports are used; RealCamera calls it once per process
        /// behind a static flag and pairs it with Cleanup.
        /// </summary>
        [DllImport(Path, EntryPoint = "IPAC_DEV_Init", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern bool IPAC_DEV_Init();

        [DllImport(Path, EntryPoint = "IPAC_DEV_Cleanup", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern bool IPAC_DEV_Cleanup();

        [DllImport(Path, EntryPoint = "IPAC_DEV_GetLastError", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int IPAC_DEV_GetLastError();

        /// <summary>
        /// Any delegate handed to native code must stay referenced from managed code while native
        /// code may still call it, or the garbage collector can reclaim it.
        /// </summary>
        [DllImport(Path, EntryPoint = "IPAC_DEV_setMessageCallBack", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern bool IPAC_DEV_setMessageCallBack(int userID, MESSAGE_CALLBACK callback, IntPtr pContext);

        /// <summary>
        /// The bool is marshaled as a 4-byte Win32 BOOL by default; RealCamera passes the port from
        /// IPAC_DEV_SEARCH.dPort and treats a returned user ID of 0 as failed login.
        /// </summary>
        [DllImport(Path, EntryPoint = "IPAC_DEV_Login", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int IPAC_DEV_Login(string ipAddr, int port, string username, string userpwd, bool bRelay);

        [DllImport(Path, EntryPoint = "IPAC_DEV_Logout", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern bool IPAC_DEV_Logout(int userID);

        /// <summary>
        /// lpClientInfo is passed by reference so the native side reads the caller's structure;
        /// pUser is the value RealCamera also reads back inside its callback, and RealCamera treats
        /// a returned handle of 0 or less as failure.
        /// </summary>
        [DllImport(Path, EntryPoint = "IPAC_DEV_RealPlay", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int IPAC_DEV_RealPlay(int userID, ref IPAC_DEV_CLIENTINFO lpClientInfo, STREAM_CALLBACK callback, IntPtr pUser, bool bBlcoked);

        /// <summary>
        /// Takes the handle returned by RealPlay, not the user ID; the record, capture, pause and
        /// sound calls below take the same handle.
        /// </summary>
        [DllImport(Path, EntryPoint = "IPAC_DEV_StopRealPlay", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern bool IPAC_DEV_StopRealPlay(int realHandle);

        [DllImport(Path, EntryPoint = "IPAC_DEV_PauseRealPlay", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern bool IPAC_DEV_PauseRealPlay(int realHandle, bool bPause);

        /// <summary>
        /// filename is converted to the ANSI code page, so characters outside it do not survive the
        /// conversion.
        /// </summary>
        [DllImport(Path, EntryPoint = "IPAC_DEV_StartRecord", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern bool IPAC_DEV_StartRecord(int realHandle, string filename);

        [DllImport(Path, EntryPoint = "IPAC_DEV_StopRecord", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern bool IPAC_DEV_StopRecord(int lRealHandle);

        [DllImport(Path, EntryPoint = "IPAC_DEV_CapturePicture", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern bool IPAC_DEV_CapturePicture(int realHandle, string filename);

        [DllImport(Path, EntryPoint = "IPAC_DEV_CheckPlayStatus", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern bool IPAC_DEV_CheckPlayStatus(int realHandle);

        [DllImport(Path, EntryPoint = "IPAC_DEV_OpenSound", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern bool IPAC_DEV_OpenSound(int realHandle);

        [DllImport(Path, EntryPoint = "IPAC_DEV_CloseSound", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern bool IPAC_DEV_CloseSound(int realHandle);

        [DllImport(Path, EntryPoint = "IPAC_DEV_SearchDevice", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int IPAC_DEV_SearchDevice(SearchHookFunc func, IntPtr pParam, int nType);

        [DllImport(Path, EntryPoint = "IPAC_DEV_GetSDKVersion", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int IPAC_DEV_GetSDKVersion();

        /// <summary>
        /// RealCamera passes dwStop 0 to start a zoom and 1 with the same command to stop it, with
        /// dwSpeed 5 in both cases.
        /// </summary>
        [DllImport(Path, EntryPoint = "IPAC_DEV_PTZControlWithSpeed_Other", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern bool IPAC_DEV_PTZControlWithSpeed_Other(int userID, PTZCommand dwPTZCommand, int dwStop, int dwSpeed);

        /// <summary>
        /// Takes the selection rectangle and counter of IPAC_DEV_POINT_FRAME by reference, plus a
        /// channel number.
        /// </summary>
        [DllImport(Path, EntryPoint = "IPAC_DEV_PTZSelZoomIn", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern bool IPAC_DEV_PTZSelZoomIn(int lUserID, int lChannel, ref IPAC_DEV_POINT_FRAME pStruPointFrame);

        /// <summary>
        /// Unlike the other bindings it uses CharSet.Auto without ExactSpelling, so the runtime may
        /// also try a suffixed entry-point name. userID and lChannel are C# long, 8 bytes each; the
        /// caller supplies lpOutBuffer of dwOutBufferSize bytes and receives the filled count in
        /// lpBytesReturned.
        /// </summary>
        [DllImport(Path, EntryPoint = "IPAC_DEV_GetConfig", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        public static extern bool IPAC_DEV_GetConfig(long userID, int dwCommand, long lChannel, IntPtr lpOutBuffer, int dwOutBufferSize, ref uint lpBytesReturned);

        /// <summary>
        /// lpInBuffer is unmanaged memory the caller fills and sizes with dwInBufferSize; dwCommand
        /// selects which block is written.
        /// </summary>
        [DllImport(Path, EntryPoint = "IPAC_DEV_SetConfig", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern bool IPAC_DEV_SetConfig(long userID, IPAC_DEV_COMMAND dwCommand, long lChannel, IntPtr lpInBuffer, int dwInBufferSize);

        #endregion

        #region Structures

        /// <summary>
        /// Pack = 1 lays fields back to back with no padding; IP and Mask are auto-properties,
        /// whose backing fields are still placed in declaration order.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct IPAC_DEV_SEARCH
        {
            public int IP { get; set; }
            public int Mask { get; set; }
            public int Gateway;
            /// <summary>
            /// ByValArray fields are copied inline, so an array assigned before marshaling to
            /// native memory needs exactly SizeConst elements.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
            public byte[] MAC;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] sDEVName;
            public int dDEVType;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] sDEVNO;
            public int dAppVersion;
            public int dRunTime;
            /// <summary>
            /// Only 16 bits: RealCamera stores the URL port here with a cast to short, so 8200
            /// survives while 40000 becomes -25536.
            /// </summary>
            public short dPort;
        }

        /// <summary>
        /// sMultiCastIP marshals as a pointer to an ANSI copy, and null passes a null pointer;
        /// hPlayWnd is pointer sized, so the layout differs between 32-bit and 64-bit processes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct IPAC_DEV_CLIENTINFO
        {
            /// <summary>
            /// RealCamera sets 1 for the main stream and 2 for the sub stream.
            /// </summary>
            public long lChannel;
            public long lLinkMode;
            public IntPtr hPlayWnd;
            public string sMultiCastIP;
            public short nVideoPort;
        }

        /// <summary>
        /// Twenty single-byte settings in two numbered groups followed by a 26-byte tail, 46 bytes
        /// in all with Pack = 1.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct IPAC_DEV_CODERCFG
        {
            public byte nEncode;
            public byte Resolution;
            public byte ImageFlip;
            public byte Resolution2;
            public byte RateCtrol1;
            public byte CodeRate1;
            public byte FrameRate1;
            public byte Quality1;
            public byte RateCtrol2;
            public byte CodeRate2;
            public byte FrameRate2;
            public byte Quality2;
            public byte n264Encode;
            public byte IFrameGap;
            public byte Blank1;
            public byte Blank2;
            public byte MainMaxResolution;
            public byte SubMaxResolution;
            public byte Blank3;
            public byte Blank4;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 26)]
            public byte[] Blank5;
        }

        /// <summary>
        /// Size = 60 equals the sum of the fields, two 16-byte strings plus seven 4-byte ints;
        /// ByValTStr keeps at most 15 characters plus a terminating null in each 16-byte string.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1, Size = 60)]
        public struct IPAC_DEV_DEVICECFG
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string sDEVName;
            public int dDEVType;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string sDEVNO;
            public int dAppVersion;
            public int dAlgVersion;
            public int dWebVersion;
            public int dKernelVersion;
            public int dBootVersion;
            public int dHardwareVersion;
        }

        /// <summary>
        /// With Pack = 1 this is 58 bytes; the port fields are 16-bit and the fixed arrays must
        /// keep their declared lengths for the offsets after them to line up.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct IPAC_DEV_NETCFG
        {
            public int IP;
            public int Mask;
            public int Gateway;
            public int NameServer;
            public short HttpPort;
            public short RtspPort;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
            public byte[] MAC;
            public byte Dhcp;
            public byte blank1;
            public byte blank2;
            public byte blank3;
            public short ControlPort;
            public short VideoPort;
            public short RtspPort2;
            public short OnvifPort;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public byte[] blank4;
            public int Dns;
            public byte Mode;
            public byte blank7;
            public byte blank8;
            public byte blank9;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public byte[] blank5;
        }

        /// <summary>
        /// Two corner points and a counter, 20 bytes, passed by reference to PTZSelZoomIn.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct IPAC_DEV_POINT_FRAME
        {
            public int xTop;
            public int yTop;
            public int xBottom;
            public int yBottom;
            public int bCounter;
        }

        /// <summary>
        /// Without a StructLayout attribute a C# struct still marshals sequentially with default
        /// packing; every field here is a byte, so no padding arises and it is 6 bytes.
        /// </summary>
        public struct IPAC_DEV_SDCFG
        {
            public byte DATA1;
            public byte DATA2;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] DATA3;
        }

        /// <summary>
        /// Year is a single byte, so it holds 0 to 255 and cannot store a four-digit year as it
        /// stands.
        /// </summary>
        public struct IPAC_DEV_TIMECFG
        {
            public byte Second;
            public byte Minute;
            public byte Hour;
            public byte Day;
            public byte Month;
            public byte Year;
        }

        /// <summary>
        /// Twenty-seven single-byte settings plus a 20-byte tail, 47 bytes; the day and night
        /// switch times are split into separate hour and minute bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct IPAC_DEV_VIDEOCFG
        {
            public byte nBright;
            public byte nContrast;
            public byte nSaturat;
            public byte nSharpen;
            public byte bPAL;
            public byte bIRCut;
            public byte bColor;
            public byte bBLC;
            public byte bOpenWB;
            public byte bModeWB;
            public byte bIntelNoise;
            public byte bWidedynamic;
            public byte WidedynamicRange;
            public byte IntelNoiseLevel;
            public byte Blank1;
            public byte Blank2;
            public byte Out;
            public byte Noise;
            public byte ExposureBiasValue;
            public byte Blank3;
            public byte ImageFlip;
            public byte Blank4;
            public byte NightToDay_hour;
            public byte NightToDay_minute;
            public byte DayToNight_hour;
            public byte DayToNight_minute;
            public byte LevelToNight;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public byte[] Blank5;
        }

        #endregion

        #region Delegates and enums

        /// <summary>
        /// No UnmanagedFunctionPointer attribute is given, so the delegate is marshaled with the
        /// platform default, standard call on Windows.
        /// </summary>
        public delegate bool MESSAGE_CALLBACK(int nType, IntPtr pParam, int nLen, IntPtr context);

        /// <summary>
        /// These values go straight to the native PTZ call, so they must stay exactly as given.
        /// </summary>
        public enum PTZCommand
        {
            ZOOM_IN = 11,
            ZOOM_OUT = 12,
            FOCUS_NEAR = 13,
            FOCUS_FAR = 14,
            IRIS_OPEN = 15,
            IRIS_CLOSE = 16,
        }

        /// <summary>
        /// RealCamera's handler uses pBuffer and dwBufSize only inside the call and always returns
        /// true.
        /// </summary>
        public delegate bool STREAM_CALLBACK(int realHandle, UInt32 dwDataType, IntPtr pBuffer, UInt32 dwBufSize, IntPtr pUser);

        /// <summary>
        /// Receives each found device's IPAC_DEV_SEARCH by reference together with the pParam given
        /// to SearchDevice.
        /// </summary>
        public delegate int SearchHookFunc(ref IPAC_DEV_SEARCH pSearchData, IntPtr pParam);

        #endregion
    }
}
