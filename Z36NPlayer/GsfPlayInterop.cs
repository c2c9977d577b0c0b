/*
 * Wraps a native playback library whose play instances are identified by a UInt32 id: they are
 * created, bound to a window, started, fed frames, stopped and destroyed through the imported
 * functions. NetDevFrame2GsfFrame turns a network-library frame into one byte buffer: a packed
 * GsfFrameHead tagged "GsfF" whose 8-byte Head holds a serialized video or audio sub-header,
 * followed directly by the raw payload. StructToBytes does each struct serialization through a
 * temporary unmanaged block, so both the sub-header and the outer header pass through it.
 */
using System;
using System.Runtime.InteropServices;
using static Z36NPlayer.NetLibInterop;

namespace Z36NPlayer
{
    /// <summary>
    /// Gsf播放库C#接口封装类
    /// </summary>
    public class GsfPlayInterop
    {
        public const string DllName = "GsfPlay.dll";
        // 帧结构体
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct GsfFrameHead
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 4)]
            public string FrameTag;
            public byte FrameType;
            public byte EncodeType;

            /// <summary>
            /// 由高四位和低四位组成，高四位表示通道号，低四位表示是否加码，0表示未加密，1表示加密。
            /// </summary>
            public byte ChannelAndEncrypted;
            public byte Reserved;
            public UInt32 FrameNo;
            public UInt32 FrameSize;
            public UInt64 Time;
            public UInt64 Pts;
            /// <summary>
            /// Both GsfVideoHead (2+2+1+1+2) and GsfAudioHead (4+1+1+2) marshal to exactly 8 bytes,
            /// so either one fills this array.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public byte[] Head;
        }
        // 视频头
        public struct GsfVideoHead
        {
            /// <summary>
            /// 视频宽度
            /// </summary>
            public Int16 Width;
            /// <summary>
            /// 视频高度
            /// </summary>
            public Int16 Height;
            /// <summary>
            /// 帧率
            /// </summary>
            public byte FrameRate;
            /// <summary>
            /// 帧类型
            /// </summary>
            public byte System;
            /// <summary>
            /// 预留
            /// </summary>
            public Int16 Reserved;
        }
        // 音频头
        public struct GsfAudioHead
        {
            /// <summary>
            /// 采样率
            /// </summary>
            public uint SampleRate;
            /// <summary>
            /// 通道数
            /// </summary>
            public byte Channels;
            /// <summary>
            /// 采样的位数
            /// </summary>
            public byte BitsPerSample;
            /// <summary>
            /// 音频数据包大小
            /// </summary>
            public short PackLen;
        }

        /// <summary>
        /// The native library calls back with a device context, the draw size and the user pointer.
        /// The delegate passed to GsfPlayRegisterDrawFun must stay referenced for as long as native
        /// code may call it, or the garbage collector can reclaim it.
        /// </summary>
        public delegate void DRAW_FUN_CALLBACK(IntPtr hDC,int with, int height, IntPtr pUser);

        /// <summary>
        /// Codes written into EncodeType. Video and audio both use 1, and FrameType tells them
        /// apart.
        /// </summary>
        private const int GsfVideoEncodeH264 = 1;
        private const int GsfVideoEncodeH265 = 5;
        private const int GsfAudioEncodeG711A = 1;
        private const int GsfVideoH264FFMPEG = 2;

        #region API声明封装区
        [DllImport(DllName, CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int GsfPlayInitPlayLib();
        [DllImport(DllName, CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int GsfPlayDeinitPlayLib();
        [DllImport(DllName, CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int GsfPlayDestroyPlayInstance(UInt32 player_id);
        [DllImport(DllName, CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 GsfPlayCreatePlayInstance(int play_type);
        [DllImport(DllName, CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int GsfPlaySetPlayWnd(UInt32 player_id, IntPtr hwnd);
        [DllImport(DllName, CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int GsfPlayStartPlay(UInt32 player_id);
        [DllImport(DllName, CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int GsfPlayRegisterDrawFun(UInt32 player_id, DRAW_FUN_CALLBACK DrawFun, IntPtr pUser);
        [DllImport(DllName, CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int GsfPlayStopPlay(UInt32 player_id);
        /// <summary>
        /// The byte[] is marshalled as a pointer to its data; size gives how many bytes the native
        /// side reads.
        /// </summary>
        [DllImport(DllName, CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int GsfPlayInputNetFrame(UInt32 player_id, byte[] buf, int size);
        #endregion

        /// <summary>
        /// 将网络库取到的帧数据转为播放库帧数据
        /// </summary>
        /// <param name="pInFrame">输入帧数据</param>
        /// <param name="pOutGsfFrame">输出帧数据</param>
        /// <param name="bufSize">输出帧数据大小</param>
        /// <returns>true:成功，false:失败</returns>
        public static bool NetDevFrame2GsfFrame(ref NET_DEV_MEDIA_FRAME pInFrame, byte[] pOutGsfFrame, int bufSize)
        {
            // A null output buffer fails at once, before any conversion work.
            if (null == pOutGsfFrame)
            {
                return false;
            }

            GsfFrameHead gsfFrame = new GsfFrameHead();
            gsfFrame.FrameTag = "GsfF";
            gsfFrame.Head = new byte[8];
            
            byte[] Head;
            if ((int)NET_DEV_MEDIA_FRAMETYPE.NET_DEV_MEDIA_FRAME_TYPE_I == pInFrame.Hdr.Type ||
                (int)NET_DEV_MEDIA_FRAMETYPE.NET_DEV_MEDIA_FRAME_TYPE_P == pInFrame.Hdr.Type)
            {
                //帧类型
                gsfFrame.FrameType = (byte)((int)NET_DEV_MEDIA_FRAMETYPE.NET_DEV_MEDIA_FRAME_TYPE_I == pInFrame.Hdr.Type ? 'I' : 'P');
                //编码类型
                switch ((NET_DEV_MEDIA_ENCODETYPE)pInFrame.Hdr.EncodeType)
                {
                    // H265 maps to 5 and MPEG4 to 2, while JPEG and any unlisted encoding fall
                    // through to 1.
                    case NET_DEV_MEDIA_ENCODETYPE.NET_DEV_MEDIA_ENC_TYPE_H265:
                        gsfFrame.EncodeType = GsfVideoEncodeH265;
                        break;
                    case NET_DEV_MEDIA_ENCODETYPE.NET_DEV_MEDIA_ENC_TYPE_MPEG4:
                        gsfFrame.EncodeType = GsfVideoH264FFMPEG;
                        break;
                    case NET_DEV_MEDIA_ENCODETYPE.NET_DEV_MEDIA_ENC_TYPE_JPEG:
                    default:
                        gsfFrame.EncodeType = GsfVideoEncodeH264;
                        break;
                }
                GsfVideoHead videoHead = new GsfVideoHead();
                // The frame rate is fixed at 25 and System at 0 whatever the source reports.
                videoHead.FrameRate = 25;
                // Width comes from bytes 0-1 and height from bytes 2-3 of VideoOrMeta, in machine
                // byte order; on little-endian hardware, bytes 80 07 38 04 give 1920 and 1080.
                videoHead.Width = BitConverter.ToInt16(pInFrame.Hdr.VideoOrMeta, 0);
                videoHead.Height = BitConverter.ToInt16(pInFrame.Hdr.VideoOrMeta, 2);
                videoHead.System = 0; 
                int nHeadLen = Marshal.SizeOf(typeof(GsfVideoHead));
                // If serialization fails, Head keeps the zero bytes it was created with.
                if (StructToBytes(videoHead, nHeadLen, out Head))
                {
                    //拷贝帧数据到帧头相应的位置
                    Array.Copy(Head, gsfFrame.Head, Head.Length);    
                }
            }
            else
            {
                // Every non-video frame is labelled 'A' with the G711A code, whatever encoding the
                // source reports.
                gsfFrame.FrameType = (byte)'A';
                gsfFrame.EncodeType = GsfAudioEncodeG711A;
                GsfAudioHead audioHead = new GsfAudioHead();
                // For audio, byte 0 of VideoOrMeta is the sample rate in thousands (8 becomes
                // 8000), byte 1 the bits per sample and byte 2 the channel count; PackLen is the
                // payload size cast to short.
                audioHead.BitsPerSample = pInFrame.Hdr.VideoOrMeta[1];
                audioHead.Channels = pInFrame.Hdr.VideoOrMeta[2];
                audioHead.PackLen = (short)pInFrame.Hdr.Size;
                audioHead.SampleRate = (uint)(pInFrame.Hdr.VideoOrMeta[0] * 1000);
                int nHeadLen = Marshal.SizeOf(typeof(GsfAudioHead));
                if (StructToBytes(audioHead, nHeadLen, out Head))
                {
                    //拷贝帧数据到帧头相应的位置
                    Array.Copy(Head, gsfFrame.Head, Head.Length);
                }     
            }
            
            // Channel 0 in the high nibble and 0 (not encrypted) in the low nibble, per the
            // field's own description.
            gsfFrame.ChannelAndEncrypted = 0;
            gsfFrame.FrameNo = (UInt32)pInFrame.Hdr.No;
            gsfFrame.FrameSize = (UInt32)pInFrame.Hdr.Size;
            // The source timestamp is scaled by 1000 into Pts, so 40 becomes 40000.
            gsfFrame.Pts = (UInt64)pInFrame.Hdr.Timestamp;
            gsfFrame.Pts = gsfFrame.Pts * 1000;
            gsfFrame.Time = (UInt64)BitConverter.ToInt32(pInFrame.Hdr.VideoOrMeta, 4);
            
            byte[] pbFrame;
            //结构体转换为字节数组
            if (StructToBytes(gsfFrame, Marshal.SizeOf(typeof(GsfFrameHead)), out pbFrame))
            {
                // ByValTStr with SizeConst 4 keeps room for a terminating null, so only "Gsf"
                // would be marshalled; writing the four ASCII bytes again restores the full "GsfF"
                // tag at offset 0.
                System.Text.Encoding.ASCII.GetBytes(gsfFrame.FrameTag, 0, 4, pbFrame, 0);
                //添加帧头
                Array.Copy(pbFrame, pOutGsfFrame, pbFrame.Length);
            }
            //缓冲区大小判断
            if (gsfFrame.FrameSize > (bufSize - Marshal.SizeOf(typeof(GsfFrameHead))))
            {
                return false;
            }
            //帧数据需要memcpy的方式，否则C#会对比较大帧数据做内存回收优化处理
            Marshal.Copy(pInFrame.Data, pOutGsfFrame, pbFrame.Length,(int)(gsfFrame.FrameSize));
            return true;
        }

        /// <summary>
        /// 结构体转换为字节数组
        /// </summary>
        /// <param name="structObj"></param>
        /// <param name="size"></param>
        /// <param name="bytes"></param>
        /// <returns></returns>
        static private bool StructToBytes(object structObj, int size, out byte[] bytes)
        {
            //分配内存
            IntPtr structPtr = Marshal.AllocHGlobal(size);
            // size must be at least the marshalled size of structObj. The temporary block is freed
            // in finally on every path, and fDeleteOld is false because the fresh block holds no
            // earlier structure.
            try
            {
                //复制结构体到这块内存中
                Marshal.StructureToPtr(structObj, structPtr, false);

                bytes = new byte[size];
                //将源数据复制到目的数组中
                Marshal.Copy(structPtr, bytes, 0, size);
                return true;
            }
            catch(Exception)
            {
                // On failure the caller gets a null array and false, so it must check the result
                // before using bytes.
                bytes = null;
                return false;
            }
            finally
            {
                //释放内存
                Marshal.FreeHGlobal(structPtr);
            }
        }
    }
}
