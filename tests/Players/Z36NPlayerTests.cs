using Xunit;

namespace DorreVia.Tests.Players
{
    [Collection("Players")]
    public class Z36NPlayerTests
    {
        [Fact]
        public void LogsInAndShowsPreviewFrames()
        {
            using (var run = new PlayerRun("Z36NPlayer", "TestZ36N", "-x", "640", "-y", "480", "z36n://127.0.0.1"))
            {
                run.WaitFrameLine("4KB");
                Assert.Equal(480, run.Form.Height);
            }
        }
    }
}
