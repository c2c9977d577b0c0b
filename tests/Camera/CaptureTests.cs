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
                Assert.True(done.Wait(10000), "no frames through GotBitmap");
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
        public void OpenDeliversFramesThroughGotBitmapUntilClose()
        {
            Assert.Equal(new System.Drawing.Size(320, 240), Run(Setting(1), false, null, 3));
        }

        [Fact]
        public void RecordsToAnAviFile()
        {
            string file = Path.Combine(Path.GetTempPath(), "capture-test-" + System.Guid.NewGuid().ToString("N") + ".avi"); // not shared with another run on the machine
            Run(Setting(2), true, file, 3);
            var avi = File.ReadAllBytes(file);
            File.Delete(file);
            Assert.Equal("RIFF", System.Text.Encoding.ASCII.GetString(avi, 0, 4));
            Assert.Equal(avi.Length - 8, System.BitConverter.ToInt32(avi, 4));
            Assert.Equal("AVI ", System.Text.Encoding.ASCII.GetString(avi, 8, 4));
            int frames = System.BitConverter.ToInt32(avi, 48);
            Assert.True(frames >= 3);
            Assert.Equal(224 + frames * (8 + 160 * 120 * 3) + 8 + 16 * frames, avi.Length);
        }
    }
}
