/*
 * Declares the functions exported by the native Tools.dll for decoding H.264, H.265, JPEG and gray
 * camera streams, and the ids used to pick a video source or send window messages. Decode, copy,
 * buffer and destroy calls all take an int dec. Timestamps pass as two ints, ptsH and ptsL, which
 * HVT_CopyRGBData writes back by ref.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using PrireRa.ImageControl;

namespace InfraredCameraPlayer
{
    public static class HVTToolsInterface
    {
        /// <summary>
        /// Every import here binds to this one library name. The library is resolved on the first
        /// call, so a missing DLL shows up then as a DllNotFoundException.
        /// </summary>
        private const string HVTToolsDllName = "Tools.dll";

        [DllImport(HVTToolsDllName)]
        public static extern int HVT_ToolsInit();

        [DllImport(HVTToolsDllName)]
        public static extern int HVT_CreateH264Decoder(int maxWidth, int maxHeight, int maxBufferFrames, int bpp);

        [DllImport(HVTToolsDllName)]
        public static extern int HVT_DecodeH264Stream(int dec, IntPtr data, int length, int ptsH, int ptsL);

        [DllImport(HVTToolsDllName)]
        public static extern int HVT_CreateH265Decoder(int maxWidth, int maxHeight, int maxBufferFrames, int bpp);

        [DllImport(HVTToolsDllName)]
        public static extern int HVT_DecodeH265Stream(int dec, IntPtr data, int length, int ptsH, int ptsL);

        [DllImport(HVTToolsDllName)]
        public static extern int HVT_CreateJpegDecoder(int MaxWidth, int MaxHeight, int MaxBufferFrames, int bpp);

        [DllImport(HVTToolsDllName)]
        public static extern int HVT_CreateGrayDecoder(int MaxWidth, int MaxHeight, int MaxBufferFrames, int bpp);

        [DllImport(HVTToolsDllName)]
        public static extern int HVT_DecodeJpegStream(int dec, IntPtr data, int length, int ptsH, int ptsL);

        //灰度
        [DllImport(HVTToolsDllName)]
        public static extern int HVT_DecodeGrayStream(int dec, IntPtr data, int length, int ptsH, int ptsL,int w,int h,int colorbar_id);

        [DllImport(HVTToolsDllName)]
        public static extern int HVT_DestroyDecoder(int dec);

        /// <summary>
        /// data, w, h and stride describe a buffer the caller owns. The two ref ints receive the
        /// timestamp halves from the native side.
        /// </summary>
        [DllImport(HVTToolsDllName)]
        public static extern int HVT_CopyRGBData(int dec, IntPtr data, int w, int h, int stride, ref int ptsH, ref int ptsL);
		
        [DllImport(HVTToolsDllName)]
        public static extern int HVT_GetDecoderBuffers(int dec, int which);

        [DllImport(HVTToolsDllName)]
        public static extern int HVT_DecoderResetBuffers(int dec);

        /// <summary>
        /// The StringBuilder is given capacity length, and the same length goes to the native call
        /// as its limit. ToString then returns whatever text the native side wrote, and ret is
        /// passed through unchanged.
        /// </summary>
        public static int HVT_GetDecoderInfo(int dec, ref string info, int length)
        {
            StringBuilder buffer = new StringBuilder(length);
            int ret = HVT_GetDecoderInfoNative(dec, buffer, length);
            info = buffer.ToString();
            return ret;
        }

        /// <summary>
        /// EntryPoint binds this private extern to the native export, so the public wrapper above
        /// can keep that export's name.
        /// </summary>
        [DllImport(HVTToolsDllName, EntryPoint = "HVT_GetDecoderInfo")]
        private static extern int HVT_GetDecoderInfoNative(int dec, StringBuilder info, int length);

    }
	
    /// <summary>
    /// Values are set explicitly, so each member keeps a fixed integer even if members are
    /// reordered.
    /// </summary>
    public enum HVT_VIDEO_SOURCE_EN
    {
        HVT_VS_IRIMAGE_MAJOR = 0,   // 主图,编码
        HVT_VS_IRIMAGE_MINOR = 1,   // 子图,编码
        HVT_VS_IRDATA = 2,          // 红外数据,无编码
        HVT_VS_VISABLE_MAJOR = 3,   // 可见光主图,编码
        HVT_VS_VISABLE_MINOR = 4,   //  可见光子图,编码
        HVT_VS_IRIMAGE_JPEG = 5,    //  红外Jpeg图,无编码
        HVT_VS_TEMPDATA = 6,        //  测温码流,无编码
        HVT_VS_ONLY_AUDIO = 7,
    };
	
    public enum WIN32_WndMessage_Ex
    {
        /// <summary>
        /// 0x0408 is WM_USER (0x0400) plus 8, and the five ids run consecutively up to 0x040c.
        /// </summary>
        SetColorBoardID = 0x0408,
        GetTempState = 0x0409,
        StartRecording = 0x040a,
        StopRecording = 0x040b,
        TakePic = 0x040c,
    };
}
