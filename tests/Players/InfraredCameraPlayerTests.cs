using Xunit;

namespace DorreVia.Tests.Players
{
    [Collection("Players")]
    public class InfraredCameraPlayerTests
    {
        private const int StopVideo = 0x407, SetColorBoardID = 0x408, GetTempState = 0x409, StartRecording = 0x40A, StopRecording = 0x40B, TakePic = 0x40C;
        private const int WM_LBUTTONDOWN = 0x201;

        [Fact]
        public void CommandsByWindowMessageAndPointTemperatureOnClick()
        {
            using (var run = new PlayerRun("InfraredCameraPlayer", "InfraredTest", "-x", "640", "-y", "480", "ifc://127.0.0.1"))
            {
                Assert.Equal("ReplayOpenCamera True", run.WaitLine("ReplayOpenCamera"));
                Assert.Equal("ReportColorIDAndRecordingStatus 3 0", run.WaitLine("ReportColorIDAndRecordingStatus"));
                run.WaitFrameLine("900KB");

                run.Post(SetColorBoardID, 5);
                run.WaitLine("ReplySetColorBardID");
                run.Post(GetTempState);
                Assert.Equal("ReplyTempState 47.9 20 33.9 639 477 0 0", run.WaitLine("ReplyTempState"));
                run.Post(StartRecording);
                Assert.Equal("ReplyStartRecording 1", run.WaitLine("ReplyStartRecording"));
                run.Post(StopRecording);
                Assert.Equal("ReplyStopRecording 1", run.WaitLine("ReplyStopRecording"));
                run.Post(TakePic);
                Assert.Equal("ReplyTakePic 1", run.WaitLine("ReplyTakePic"));

                run.Post(WM_LBUTTONDOWN, 1, 240 << 16 | 320);
                Assert.Equal("ReplyPointTemp 320 240 34", run.WaitLine("ReplyPointTemp"));
                run.Post(StopVideo); // as the host removes the video: the camera's 30 ms refresh timer would outlive the form in this process
            }
        }
    }
}
