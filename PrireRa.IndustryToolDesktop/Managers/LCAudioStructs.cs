using System;
using System.Runtime.InteropServices;

namespace PrireRa.IndustryToolDesktop.Managers
{
    /// <summary>
    /// LCAudioThrDll 的播放参数块（lc_play_getmem 分配, 由 lc_init/lc_play… 读取）。
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public unsafe struct _PlayParam
    {
        public uint hWnd;
        public int Priority;
        public int CastMode;
        public uint IP;
        public int MultiGroup;
        public int Volume;
        public int Treble;
        public int Treble_En;
        public int Bass;
        public int Bass_En;
        public short SourceType;
        public short OptionByte;
        public int DeviceID;
        public int nChannels;
        public int nSamplesPerSec;
        public fixed byte MuxName[64];
        public IntPtr AudioBuf;
        public int AudioBufferLength;
    }

    /// <summary>
    /// 音频文件信息（lc_get_fileinfo）: 时长（毫秒）和采样率。
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct _Fileinfo
    {
        public int Duration;
        public int SampleRate;
    }

    /// <summary>
    /// 录音设备信息（lc_rec_devinfo）。
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public unsafe struct _WaveInInfo
    {
        public fixed byte Name[64];
    }

    /// <summary>
    /// 录音混音器信息（lc_rec_muxinfo）。
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public unsafe struct _MuxInfo
    {
        public fixed byte Name[64];
    }
}
