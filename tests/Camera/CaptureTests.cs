using System.Collections.Generic;
using System.IO;
using System.Threading;
using CameraControl;
using DirectShowLib;
using Xunit;

namespace DorreVia.Tests.Camera
{
    public class CaptureTests
    {
        private static CaptureSetting Setting(int mode)
        {
            var devices = new List<DsDevice>();
            DsDeviceHelper.GetVideoInputDevices(devices);
            return new CaptureSetting { VideoInputDevice = devices[0], Mode = devices[0].GetVideoInputModes()[mode] };
        }

        // Opens a capture, waits for the given number of GotBitmap frames, closes it; returns the last frame's size.
        private static System.Drawing.Size Run(CaptureSetting setting, bool isRecording, string file, int frames)
        {
            var capture = new Capture();
            var size = System.Drawing.Size.Empty;
            int count = 0;
            var done = new ManualResetEventSlim();
            capture.GotBitmap += (s, e) =>
            {
                size = e.Image.Size;
                var pixel = ((System.Drawing.Bitmap)e.Image).GetPixel(0, 0);
                Assert.True(pixel.R % 255 == 0 && pixel.G % 255 == 0 && pixel.B % 255 == 0);
                if (++count == frames) done.Set();
            };
            capture.Open(setting, isRecording, file);
            try
            {
                Assert.True(done.Wait(30000), "no frames through GotBitmap");
            }
            finally
            {
                capture.Close();
            }
            return size;
        }

        [Fact]
        public void ListsDevicesAndTheirModes()
        {
            var devices = new List<DsDevice>();
            DsDeviceHelper.GetVideoInputDevices(devices);
            var modes = Assert.Single(devices).GetVideoInputModes();
            Assert.Equal(3, modes.Count);
            Assert.Equal("640 x 480 30 fps", modes[0].ToString());
        }

        [Fact]
        public void OpenDeliversFramesThroughGotBitmapAndRecordsThemToTheFile()
        {
            string file = Path.Combine(Path.GetTempPath(), "capture-test-" + System.Guid.NewGuid().ToString("N") + ".avi");
            try
            {
                Assert.Equal(new System.Drawing.Size(320, 240), Run(Setting(1), true, file, 3));
                Assert.True(new FileInfo(file).Length > 3 * 320 * 240 * 3, "the three 24-bit frames are in the file");
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
