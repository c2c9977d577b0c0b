// Stand-in for DirectShowLib (the .NET wrapper of Windows DirectShow): the GUIDs, enums, media-type and
// format classes that CameraControl uses. GUID values here are the stand-in's own.
using System;
using System.Runtime.InteropServices;

namespace DirectShowLib
{
    public static class PinCategory
    {
        public static readonly Guid Capture = Guid.NewGuid();
        public static readonly Guid Preview = Guid.NewGuid();
        public static readonly Guid Still = Guid.NewGuid();
    }

    public static class MediaType
    {
        public static readonly Guid Video = Guid.NewGuid();
        public static readonly Guid Audio = Guid.NewGuid();
    }

    public static class MediaSubType
    {
        public static readonly Guid RGB24 = Guid.NewGuid();
        public static readonly Guid Avi = Guid.NewGuid();
        public static readonly Guid Asf = Guid.NewGuid();
    }

    public static class FormatType
    {
        public static readonly Guid VideoInfo = Guid.NewGuid();
    }

    public static class FilterCategory
    {
        public static readonly Guid VideoInputDevice = Guid.NewGuid();
        public static readonly Guid VideoCompressorCategory = Guid.NewGuid();
        public static readonly Guid AudioInputDevice = Guid.NewGuid();
        public static readonly Guid AudioCompressorCategory = Guid.NewGuid();
    }

    public enum PinDirection { Input, Output }

    public enum VMR9Mode { Windowless }

    public enum VMR9AspectRatioMode { None, LetterBox }

    public enum AnalogVideoStandard { None }

    public class DsGuid
    {
        internal readonly Guid Value;

        private DsGuid(Guid g) { Value = g; }

        public static implicit operator DsGuid(Guid g) => new DsGuid(g);
    }

    [StructLayout(LayoutKind.Sequential)]
    public class DsRect
    {
        internal int left, top;
        public int right, bottom;

        public DsRect() { }

        public DsRect(int left, int top, int right, int bottom)
        {
            this.left = left; this.top = top; this.right = right; this.bottom = bottom;
        }
    }

    public class AMMediaType
    {
        public Guid majorType;
        public Guid subType;
        public Guid formatType;
        public IntPtr formatPtr;
        internal int formatSize;
    }

    [StructLayout(LayoutKind.Sequential)]
    public class BitmapInfoHeader
    {
        internal int Size = 40;
        public int Width;
        public int Height;
        internal short Planes = 1;
        public short BitCount;
        internal int Compression;
        public int ImageSize;
        internal int XPelsPerMeter;
        internal int YPelsPerMeter;
        internal int ClrUsed;
        internal int ClrImportant;
    }

    [StructLayout(LayoutKind.Sequential)]
    public class VideoInfoHeader
    {
        public long AvgTimePerFrame;
        public BitmapInfoHeader BmiHeader = new BitmapInfoHeader();
    }

    [StructLayout(LayoutKind.Sequential)]
    public class VideoStreamConfigCaps
    {
        public AnalogVideoStandard VideoStandard;
        public long MinFrameInterval;
    }
}
