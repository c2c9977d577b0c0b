/*
 * Holds enums and constants used with the LCAudioThrDll native calls: file formats, audio source
 * kinds, communication modes, window message IDs, return codes, an option ID and play and record
 * status values.
 */
namespace PrireRa.IndustryToolDesktop.Managers
{
    public class LCAudioConst
    {
        public enum AudioFileFormat
        {
            /// <summary>
            /// Each Chinese comment in this enum follows the member it describes, so the comment
            /// after AFILE_NOT_EXIST belongs to it.
            /// </summary>
            AFILE_NOT_EXIST = (-1),
            //文件不存在 
            AFILE_FORMAT_ERR = 0,
            //文件格式不支持 
            AFILE_FORMAT_MP3 = 1,
            //MP3文件 
            AFILE_FORMAT_WAV = 2,
            //WAV文件
            AFILE_FORMAT_WMA = 3,
            //WMA文件
            AFILE_FORMAT_MP2 = 4
            //MP2文件        
        }
        /// <summary>
        /// Backed by short rather than int, so each value fits a 16-bit field.
        /// </summary>
        public enum AudioSource : short
        {
            SCR_TYPE_FILE = 0, /*音频源是文件*/
            SCR_TYPE_AUDIOCARD = 1, /*音频源是声卡*/
            SCR_TYPE_BUFFER = 2, /*音频源是内存数据，由用户来实现写入*/
            SCR_TYPE_STREAM = 3
        }
        /*通信模式定义如右*/
        
        public enum CommuncationMode
        {
            /// <summary>
            /// cMulticast and cBroadcast take the implicit values 1 and 2.
            /// </summary>
            cUnicast = 0, //单播
            cMulticast, //组播
            cBroadcast //广播
        }  

        /// <summary>
        /// The four message IDs are consecutive, from 0x0465 to 0x0468.
        /// </summary>
        public const int WM_MSG_COMPLETED        = 0x0465;
        
        //播放完成消息
        public const int WM_MSG_PAUSE            = 0x0466;
        
        //暂停消息
        public const int WM_MSG_CONTINUE         = 0x0467;
        
        //恢复播放消息
        public const int WM_MSG_AUDIOPOWER       = 0x0468;
        
        /*函数返回值*/
        public const int R_OK      = (0);
        
        //正常
        public const int ERR_PARAM = (-1);
        
        //参数错误
        public const int ERR_OPT   = (-2);
        
        //该设置不支持
        public const int ERR_SOCKET= (-3);
        
        //网络错误
        public const int ERR_CODEC = (-4);
        /*设置参数*/
        public const short OPT_RESAMPLE = 1;  /*重采样*/


        /*播放状态*/
        public const int ST_TYPE_PLAY     = 1;
        /// <summary>
        /// ST_TYPE_PLAY, ST_TYPE_PAUSE and ST_TYPE_STOP use the values 1 to 3.
        /// </summary>
        public const int ST_TYPE_PAUSE    = 2;
        /// <summary>
        /// ST_TYPE_RECORD shares the value 1 with ST_TYPE_PLAY, so a status value only has meaning
        /// alongside the call that returned it.
        /// </summary>
        public const int ST_TYPE_STOP     = 3;

        /*录音状态*/
        public const int ST_TYPE_RECORD = 1;

    }
}
