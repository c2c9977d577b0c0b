/*
 * P/Invoke declarations for a native library that draws intelligent-analysis overlays onto a
 * device context. A handle from GSFDRAWIVS_Open is fed media frames through GSFDRAWIVS_InputData,
 * rendered with GSFDRAWIVS_DrawIvs and released with GSFDRAWIVS_Close. Library-wide setup,
 * teardown, version and logging calls sit alongside, and the int results can be matched against
 * the status constants below.
 */
using System;
using System.Runtime.InteropServices;
using static Z36NPlayer.NetLibInterop;

namespace Z36NPlayer
{
    /// <summary>
    /// GsfDrawIvs.dll绘制智能信息封装类
    /// </summary>
    public class GsfDrawIvsInterop
    {
        public const string DllName = "GsfDrawIvs.dll";

        /// <summary>
        /// Status codes to compare int results against: zero means no error, each failure has its
        /// own negative value, and -99 is the catch-all unknown error.
        /// </summary>
        public const int GSFDRAWIVS_NOERROR		= 0;
        public const int GSFDRAWIVS_PARA_ERR	= -1;	/**< 参数错误 			*/
        public const int GSFDRAWIVS_ORDER_ERR	= -2;	/**< 顺序错误 			*/
        public const int GSFDRAWIVS_MALLOC_ERR	= -3;	/**< 没有申请内存		*/
        public const int GSFDRAWIVS_DATA_ERR	= -4;	/**< 数据错误			*/
        public const int GSFDRAWIVS_TYPE_ERR	= -5;	/**< 智能类型错误		*/
        public const int GSFDRAWIVS_TIMEOUT_ERR  = -6;	/**< 超时				*/
        public const int GSFDRAWIVS_INPUT_ERR =  -7;	/**< 输入参数错误			*/
        public const int GSFDRAWIVS_DRAW_ERR =  -8;		/**< 绘制参数或绘制规则错误	*/
        public const int GSFDRAWIVS_STREAM_CLOSED	= -9;	/**< 码流被关闭 				*/

        public const int GSFDRAWIVS_UNKNOWN_ERR = -99;

        /// <summary>
        /// Every import uses StdCall with ANSI strings, and ExactSpelling means the export must
        /// carry exactly this name with no A or W suffix.
        /// </summary>
        [DllImport(DllName, CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int GSFDRAWIVS_Init();

        [DllImport(DllName, CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int GSFDRAWIVS_Uninit();

        [DllImport(DllName, CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int GSFDRAWIVS_GetVersion();

        /// <summary>
        /// The returned IntPtr is the handle later passed to InputData, DrawIvs and Close, and
        /// bDispRule is marshalled as a 4-byte Win32 BOOL by default.
        /// </summary>
        [DllImport(DllName, CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr GSFDRAWIVS_Open(bool bDispRule);

        [DllImport(DllName, CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int  GSFDRAWIVS_Close(IntPtr handle);

        /// <summary>
        /// The frame goes by reference, so the native side reads the NET_DEV_MEDIA_FRAME layout
        /// declared in NetLibInterop.
        /// </summary>
        [DllImport(DllName, CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int GSFDRAWIVS_InputData(IntPtr handle,  ref NET_DEV_MEDIA_FRAME pFrame);

        [DllImport(DllName, CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int GSFDRAWIVS_DrawIvs(IntPtr handle, IntPtr hDC, int nWidth, int nHeight, UInt32 u32TimeStamp, UInt32 u32Timeout);

        /// <summary>
        /// pLogPath is converted to an ANSI string because of CharSet.Ansi.
        /// </summary>
        [DllImport(DllName, CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int GSFDRAWIVS_SetLogConfig(  bool    bEnable,  int    nLmtSizeMB, string pLogPath);
    }
}
