// Stand-in for DirectShowLib (the .NET wrapper of Windows DirectShow): the filters. StandInCamera stands in
// for a webcam: in a few RGB24 modes it delivers a moving colour-bar test pattern once the graph runs.
// The renderers stand in for video windows and show nothing; AviMux and FileWriter write an uncompressed AVI.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace DirectShowLib
{
    internal class StandInCamera : FilterBase
    {
        // width, height, frames per second
        private static readonly int[][] Modes = { new[] { 640, 480, 30 }, new[] { 320, 240, 30 }, new[] { 160, 120, 15 } };
        private AMMediaType format = Mode(0);
        private Thread thread;
        private volatile bool running;

        internal StandInCamera()
        {
            Pins.Add(new CameraPin(this, "Capture", PinCategory.Capture));
            Pins.Add(new CameraPin(this, "Preview", PinCategory.Preview));
        }

        private static AMMediaType Mode(int i)
        {
            var info = new VideoInfoHeader { AvgTimePerFrame = 10000000 / Modes[i][2] };
            info.BmiHeader.Width = Modes[i][0];
            info.BmiHeader.Height = Modes[i][1];
            info.BmiHeader.BitCount = 24;
            info.BmiHeader.ImageSize = Modes[i][0] * Modes[i][1] * 3;
            var mt = new AMMediaType { majorType = MediaType.Video, subType = MediaSubType.RGB24, formatType = FormatType.VideoInfo };
            mt.formatSize = Marshal.SizeOf(typeof(VideoInfoHeader));
            mt.formatPtr = Marshal.AllocCoTaskMem(mt.formatSize);
            Marshal.StructureToPtr(info, mt.formatPtr, false);
            return mt;
        }

        internal override AMMediaType OutputType(Pin output) => format;

        internal override void Run()
        {
            if (thread == null)
            {
                running = true;
                thread = new Thread(Generate) { IsBackground = true, Name = "Stand-in Camera" };
                thread.Start();
            }
        }

        internal override void Pause() => Stop();

        internal override void Stop()
        {
            running = false;
            thread?.Join();
            thread = null;
        }

        private void Generate()
        {
            var info = DsUtils.VideoInfo(format);
            int width = info.BmiHeader.Width, height = info.BmiHeader.Height;
            var frame = new byte[info.BmiHeader.ImageSize];
            for (long n = 0; running; n++)
            {
                // eight vertical bars (BGR bytes) moving one bar to the left each frame
                for (int x = 0; x < width; x++)
                {
                    int bar = (int)((x * 8 / width + n) % 8);
                    for (int y = 0; y < height; y++)
                    {
                        int i = (y * width + x) * 3;
                        frame[i] = (byte)((bar & 1) * 255);
                        frame[i + 1] = (byte)((bar >> 1 & 1) * 255);
                        frame[i + 2] = (byte)((bar >> 2 & 1) * 255);
                    }
                }
                Deliver(frame, frame.Length, n * info.AvgTimePerFrame);
                Thread.Sleep((int)(info.AvgTimePerFrame / 10000));
            }
        }

        private class CameraPin : Pin, IAMStreamConfig
        {
            internal CameraPin(StandInCamera owner, string name, Guid category) : base(owner, name, PinDirection.Output, category) { }

            public int SetFormat(AMMediaType pmt)
            {
                ((StandInCamera)Owner).format = DsUtils.CopyTo(pmt, new AMMediaType());
                return HResult.S_OK;
            }

            public int GetNumberOfCapabilities(out int piCount, out int piSize)
            {
                piCount = Modes.Length;
                piSize = Marshal.SizeOf(typeof(VideoStreamConfigCaps));
                return HResult.S_OK;
            }

            public int GetStreamCaps(int iIndex, out AMMediaType ppmt, IntPtr pSCC)
            {
                ppmt = Mode(iIndex);
                var caps = new VideoStreamConfigCaps { VideoStandard = AnalogVideoStandard.None, MinFrameInterval = 10000000 / Modes[iIndex][2] };
                Marshal.StructureToPtr(caps, pSCC, false);
                return HResult.S_OK;
            }
        }
    }

    internal class MediaSample : IMediaSample { }

    public class SampleGrabber : FilterBase, ISampleGrabber
    {
        private AMMediaType accepted;
        private ISampleGrabberCB callback;
        private int whichMethod;

        public SampleGrabber() : base("Input", "Output") { }

        internal override bool Accepts(AMMediaType mt)
            => accepted == null || (accepted.majorType == mt.majorType && (accepted.subType == Guid.Empty || accepted.subType == mt.subType));

        public int SetMediaType(AMMediaType pmt)
        {
            accepted = new AMMediaType { majorType = pmt.majorType, subType = pmt.subType };
            return HResult.S_OK;
        }

        public int GetConnectedMediaType(AMMediaType pmt)
        {
            var type = Pins[0].Type;
            if (type == null)
            {
                return HResult.VFW_E_NOT_CONNECTED;
            }
            DsUtils.CopyTo(type, pmt);
            return HResult.S_OK;
        }

        public int SetCallback(ISampleGrabberCB pCallback, int WhichMethodToCallback)
        {
            callback = pCallback;
            whichMethod = WhichMethodToCallback;
            return HResult.S_OK;
        }

        public int SetBufferSamples(bool BufferThem) => HResult.S_OK;

        public int SetOneShot(bool OneShot) => HResult.S_OK;

        internal override void Receive(Pin input, byte[] buffer, int length, long time)
        {
            var handle = GCHandle.Alloc(buffer, GCHandleType.Pinned);
            try
            {
                if (whichMethod == 1)
                {
                    callback?.BufferCB(time / 1e7, handle.AddrOfPinnedObject(), length);
                }
                else
                {
                    callback?.SampleCB(time / 1e7, new MediaSample());
                }
            }
            catch (Exception)
            {
                // a callback's failure stays on its side, as across the COM boundary
            }
            finally
            {
                handle.Free();
            }
            Deliver(buffer, length, time);
        }
    }

    public class SmartTee : FilterBase
    {
        public SmartTee() : base("Input", "Capture", "Preview") { }
    }

    public class InfTee : FilterBase
    {
        public InfTee() : base("Input", "Output1", "Output2") { }
    }

    public class AVIDec : FilterBase
    {
        public AVIDec() : base("XForm In", "XForm Out") { }
    }

    public class NullRenderer : FilterBase
    {
        public NullRenderer() : base("In") { }

        internal override void Receive(Pin input, byte[] buffer, int length, long time) { }
    }

    public class VideoRendererDefault : NullRenderer { }

    public class VideoMixingRenderer9 : NullRenderer, IVMRFilterConfig9, IVMRWindowlessControl9
    {
        private byte[] last;

        public int SetNumberOfStreams(int dwMaxStreams) => HResult.S_OK;

        public int SetRenderingMode(VMR9Mode Mode) => HResult.S_OK;

        public int SetVideoClippingWindow(IntPtr hwnd) => HResult.S_OK;

        public int SetAspectRatioMode(VMR9AspectRatioMode AspectRatioMode) => HResult.S_OK;

        public int GetNativeVideoSize(out int lpWidth, out int lpHeight, out int lpARWidth, out int lpARHeight)
        {
            var bmi = Pins[0].Type == null ? new BitmapInfoHeader() : DsUtils.VideoInfo(Pins[0].Type).BmiHeader;
            lpWidth = lpARWidth = bmi.Width;
            lpHeight = lpARHeight = bmi.Height;
            return HResult.S_OK;
        }

        public int SetVideoPosition(DsRect lpSRCRect, DsRect lpDSTRect) => HResult.S_OK;

        internal override void Receive(Pin input, byte[] buffer, int length, long time) => last = (byte[])buffer.Clone();

        // The last frame shown, as a 32-bit DIB (header then pixels) in memory the caller frees.
        public int GetCurrentImage(out IntPtr lpDib)
        {
            lpDib = IntPtr.Zero;
            var frame = last;
            if (frame == null)
            {
                return HResult.E_FAIL;
            }
            var bmi = DsUtils.VideoInfo(Pins[0].Type).BmiHeader;
            var pixels = new byte[bmi.Width * bmi.Height * 4];
            for (int i = 0; i < bmi.Width * bmi.Height; i++)
            {
                Array.Copy(frame, i * 3, pixels, i * 4, 3);
                pixels[i * 4 + 3] = 255;
            }
            bmi.BitCount = 32;
            bmi.ImageSize = pixels.Length;
            lpDib = Marshal.AllocCoTaskMem(40 + pixels.Length);
            Marshal.StructureToPtr(bmi, lpDib, false);
            Marshal.Copy(pixels, 0, lpDib + 40, pixels.Length);
            return HResult.S_OK;
        }
    }

    /// <summary>Stands in for the AVI Mux: one uncompressed video stream; sample times it sends on are file offsets.</summary>
    internal class AviMux : FilterBase
    {
        private const int HeaderSize = 224;
        private readonly List<int> sizes = new List<int>();
        private long position;

        internal AviMux() : base("Input 01", "AVI Out") { }

        internal override AMMediaType OutputType(Pin output) => new AMMediaType { subType = MediaSubType.Avi };

        internal override void Run()
        {
            if (position == 0 && Pins[0].Type != null)
            {
                WriteHeader();
                position = HeaderSize;
            }
        }

        internal override void Receive(Pin input, byte[] buffer, int length, long time)
        {
            Write(Chunk("00db", buffer, length), position);
            sizes.Add(length);
            position += 8 + length + (length & 1);
        }

        internal override void Stop()
        {
            if (position == 0)
            {
                return;
            }
            var index = new MemoryStream();
            var w = new BinaryWriter(index);
            long offset = 4;
            foreach (int size in sizes)
            {
                w.Write(Fcc("00db")); w.Write(0x10); w.Write((int)offset); w.Write(size);
                offset += 8 + size + (size & 1);
            }
            Write(Chunk("idx1", index.ToArray(), (int)index.Length), position);
            position += 8 + index.Length;
            WriteHeader();
            position = 0;
            sizes.Clear();
        }

        private void WriteHeader()
        {
            var info = DsUtils.VideoInfo(Pins[0].Type);
            var bmi = info.BmiHeader;
            int frames = sizes.Count, usPerFrame = (int)(info.AvgTimePerFrame / 10);
            var header = new MemoryStream();
            var w = new BinaryWriter(header);
            w.Write(Fcc("RIFF")); w.Write((int)Math.Max(position - 8, HeaderSize - 8)); w.Write(Fcc("AVI "));
            w.Write(Fcc("LIST")); w.Write(192); w.Write(Fcc("hdrl"));
            w.Write(Fcc("avih")); w.Write(56);
            foreach (int v in new[] { usPerFrame, (int)(bmi.ImageSize * 1000000L / Math.Max(usPerFrame, 1)), 0, 0x10, frames, 0, 1, bmi.ImageSize, bmi.Width, bmi.Height, 0, 0, 0, 0 })
            {
                w.Write(v);
            }
            w.Write(Fcc("LIST")); w.Write(116); w.Write(Fcc("strl"));
            w.Write(Fcc("strh")); w.Write(56); w.Write(Fcc("vids")); w.Write(Fcc("DIB "));
            foreach (int v in new[] { 0, 0, 0, (int)info.AvgTimePerFrame, 10000000, 0, frames, bmi.ImageSize, -1, bmi.ImageSize })
            {
                w.Write(v);
            }
            w.Write((short)0); w.Write((short)0); w.Write((short)bmi.Width); w.Write((short)bmi.Height);
            w.Write(Fcc("strf")); w.Write(40); w.Write(Bytes(bmi));
            long moviSize = position == 0 ? 4 : position - HeaderSize + 4 - (8 + 16 * frames);
            w.Write(Fcc("LIST")); w.Write((int)moviSize); w.Write(Fcc("movi"));
            Write(header.ToArray(), 0);
        }

        private void Write(byte[] bytes, long offset) => Deliver(bytes, bytes.Length, offset);

        private static byte[] Chunk(string fcc, byte[] data, int length)
        {
            var chunk = new byte[8 + length + (length & 1)];
            BitConverter.GetBytes(Fcc(fcc)).CopyTo(chunk, 0);
            BitConverter.GetBytes(length).CopyTo(chunk, 4);
            Array.Copy(data, 0, chunk, 8, length);
            return chunk;
        }

        private static int Fcc(string s) => s[0] | s[1] << 8 | s[2] << 16 | s[3] << 24;

        private static byte[] Bytes(BitmapInfoHeader bmi)
        {
            var bytes = new byte[40];
            var ptr = Marshal.AllocCoTaskMem(40);
            Marshal.StructureToPtr(bmi, ptr, false);
            Marshal.Copy(ptr, bytes, 0, 40);
            Marshal.FreeCoTaskMem(ptr);
            return bytes;
        }
    }

    /// <summary>Stands in for the File Writer: writes each sample it receives at the file offset given as its time.</summary>
    public class FileWriter : FilterBase, IFileSinkFilter
    {
        private string fileName;
        private FileStream file;

        public FileWriter() : base("in") { }

        public int SetFileName(string pszFileName, AMMediaType pmt)
        {
            fileName = pszFileName;
            return HResult.S_OK;
        }

        internal override void Run()
        {
            if (file == null)
            {
                file = new FileStream(fileName, FileMode.Create, FileAccess.Write);
            }
        }

        internal override void Receive(Pin input, byte[] buffer, int length, long time)
        {
            file.Position = time;
            file.Write(buffer, 0, length);
        }

        internal override void Stop()
        {
            file?.Dispose();
            file = null;
        }
    }
}
