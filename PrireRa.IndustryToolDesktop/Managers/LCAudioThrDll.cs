/*
 * Declares P/Invoke entry points into LCAudioThrDll.dll, all loaded from the same relative
 * References path. Most calls take a pointer to a native _PlayParam block. Lc_Play_GetMem hands
 * out such a block, and Lc_Play_FreeMem takes one back. Initialization, playback, seeking, volume,
 * status, recording and address calls all work on whichever block the caller passes in. Results
 * come back as int.
 */
using System.Runtime.Remoting.Messaging;
using System.Runtime.InteropServices;

namespace PrireRa.IndustryToolDesktop.Managers
{
    /// <summary>
    /// Declarations that take or return raw pointers are unsafe, so the project must allow unsafe
    /// code. Their struct types must also be unmanaged.
    /// </summary>
    public class LCAudioThrDll
    {
        /// <summary>
        /// Every entry point repeats this path, so moving the DLL means changing each attribute.
        /// With no CharSet given, string arguments are marshalled as ANSI.
        /// </summary>
        [DllImport(@"References\LCAudioThrDll.dll", EntryPoint="lc_init")]
        public static extern unsafe int Lc_Init(string filename, _PlayParam* pParam);

        [DllImport(@"References\LCAudioThrDll.dll", EntryPoint = "lc_play")]
        public static extern unsafe int Lc_Play(_PlayParam* pParam);

        [DllImport(@"References\LCAudioThrDll.dll", EntryPoint = "lc_stop")]
        public static extern unsafe int Lc_Stop(_PlayParam* pParam);

        [DllImport(@"References\LCAudioThrDll.dll", EntryPoint = "lc_pause")]
        public static extern unsafe int Lc_Pause(_PlayParam* pParam);

        [DllImport(@"References\LCAudioThrDll.dll", EntryPoint = "lc_continue")]
        public static extern unsafe int Lc_Continue(_PlayParam* pParam);

        /// <summary>
        /// Seeks within the playback state held by the given block, at the position given by time.
        /// </summary>
        [DllImport(@"References\LCAudioThrDll.dll", EntryPoint = "lc_seek")]
        public static extern unsafe int Lc_Seek(_PlayParam* pParam, int time);

        [DllImport(@"References\LCAudioThrDll.dll", EntryPoint = "lc_wait")]
        public static extern unsafe int Lc_Wait(_PlayParam* pParam);

        [DllImport(@"References\LCAudioThrDll.dll", EntryPoint = "lc_set_volume")]
        public static extern unsafe int Lc_Set_Volume(_PlayParam* pParam, int Volue);

        [DllImport(@"References\LCAudioThrDll.dll", EntryPoint = "lc_get_playtime")]
        public static extern unsafe int Lc_Get_PlayTime(_PlayParam* pParam);

        [DllImport(@"References\LCAudioThrDll.dll", EntryPoint = "lc_get_playstatus")]
        public static extern unsafe int Lc_Get_PlayStatus(_PlayParam* pParam);

        [DllImport(@"References\LCAudioThrDll.dll", EntryPoint = "lc_get_duration")]
        public static extern unsafe int Lc_Get_Duration(_PlayParam* pParam);

        /// <summary>
        /// Takes the struct by ref rather than by pointer, so it needs no unsafe context. The
        /// native side writes into the caller's own struct.
        /// </summary>
        [DllImport(@"References\LCAudioThrDll.dll", EntryPoint = "lc_get_fileinfo")]
        public static extern int Lc_Get_FileInfo(string filename, ref _Fileinfo myfileinfo);

        /// <summary>
        /// Number is passed by ref, so the native side can read it and write it back.
        /// </summary>
        [DllImport(@"References\LCAudioThrDll.dll", EntryPoint = "lc_rec_devinfo")]
        public static extern unsafe int Lc_Rec_DevInfo(_WaveInInfo* Info, ref int Number);

        [DllImport(@"References\LCAudioThrDll.dll", EntryPoint = "lc_rec_muxinfo")]
        public static extern unsafe int Lc_Rec_MuxInfo(_MuxInfo *Info, ref int Number);

        /// <summary>
        /// Takes no block, so it can be called before any _PlayParam has been obtained.
        /// </summary>
        [DllImport(@"References\LCAudioThrDll.dll", EntryPoint = "lc_get_version")]
        public static extern int Lc_Get_Version();

        [DllImport(@"References\LCAudioThrDll.dll", EntryPoint = "lc_getlasterror")]
        public static extern unsafe int Lc_GetLastError(_PlayParam* pParam);

        [DllImport(@"References\LCAudioThrDll.dll", EntryPoint = "lc_record_start")]
        public static extern unsafe int Lc_Record_Start(_PlayParam* pParam, string filename);

        [DllImport(@"References\LCAudioThrDll.dll", EntryPoint = "lc_record_stop")]
        public static extern unsafe int Lc_Record_Stop(_PlayParam* pParam);

        [DllImport(@"References\LCAudioThrDll.dll", EntryPoint = "lc_record_status")]
        public static extern unsafe int Lc_Record_Status(_PlayParam *pParam);

        /// <summary>
        /// Returns native memory that the garbage collector never tracks or frees. Callers must
        /// keep the pointer and hand it to Lc_Play_FreeMem themselves.
        /// </summary>
        [DllImport(@"References\LCAudioThrDll.dll", EntryPoint = "lc_play_getmem")]
        public unsafe static extern _PlayParam* Lc_Play_GetMem();

        [DllImport(@"References\LCAudioThrDll.dll", EntryPoint = "lc_play_freemem")]
        public static extern unsafe int Lc_Play_FreeMem(_PlayParam *Plm);

        /// <summary>
        /// ip crosses as a 32-bit unsigned value, and Lc_DelIP takes the same form.
        /// </summary>
        [DllImport(@"References\LCAudioThrDll.dll", EntryPoint = "lc_addip")]
        public static extern unsafe int Lc_AddIP(_PlayParam *pParam, uint ip);

        [DllImport(@"References\LCAudioThrDll.dll", EntryPoint = "lc_delip")]
        public static extern unsafe int Lc_DelIP(_PlayParam *pParam, uint ip);

        /// <summary>
        /// The native side receives only a pointer to the array's first element, so datalen alone
        /// tells it how many bytes to read. It must not exceed buf.Length.
        /// </summary>
        [DllImport(@"References\LCAudioThrDll.dll", EntryPoint = "lc_inputdata")]
        public static extern unsafe int Lc_InputData(_PlayParam *pParam, byte[] buf, int datalen);
    }
}
