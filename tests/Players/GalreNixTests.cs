using System.IO;
using Xunit;

namespace DorreVia.Tests.Players
{
    [Collection("Players")]
    public class GalreNixTests
    {
        private const int StartZoomIn = 0x402, StopZoomIn = 0x403, PlayVideo = 0x406, StopVideo = 0x407, Screenshot = 0x408;

        [Fact]
        public void ZoomAndScreenshotByWindowMessage()
        {
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            using (var run = new PlayerRun("GalreNix", "GalreNixTest", "-x", "320", "-y", "240", "ehc://127.0.0.1:8100/2", "-savepath", dir))
            {
                Assert.Equal("ReplayOpenCamera True", run.WaitLine("ReplayOpenCamera"));
                Assert.Equal(320, run.Form.Width);
                run.WaitFrameLine("2");

                run.Post(Screenshot);
                var first = run.WaitLine("ReplyScreenshot 1 ").Substring("ReplyScreenshot 1 ".Length);
                run.Post(StartZoomIn);
                System.Threading.Thread.Sleep(500);
                run.Post(StopZoomIn);
                System.Threading.Thread.Sleep(200);
                run.Post(Screenshot);
                var second = run.WaitLine("ReplyScreenshot 1 ", 1).Substring("ReplyScreenshot 1 ".Length);

                var a = File.ReadAllBytes(first);
                Assert.Equal(new byte[] { 0xFF, 0xD8 }, new[] { a[0], a[1] });
                Assert.NotEqual(a, File.ReadAllBytes(second));

                run.Post(StopVideo);
                run.WaitLine("ReplayStopVideo.");
                run.Post(PlayVideo);
                Assert.Equal("ReplayPlayVideo True", run.WaitLine("ReplayPlayVideo"));
            }
        }
    }
}
