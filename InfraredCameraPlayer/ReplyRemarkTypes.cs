/*
 * Holds fixed string labels for reply and report kinds: point and whole-frame temperature,
 * recording start and stop, photo taking, and color-and-recording status.
 */
namespace InfraredCameraPlayer
{
    public class ReplyRemarkTypes
    {
        public const string ReplyGettingPointTemp = "ReplyPointTemp";
        public const string ReplyGettingTempState = "ReplyTempState";//返回全屏温度信息
        public const string ReportColorIDAndRecordingStatus = "ReportColorIDAndRecordingStatus";
        public const string ReplyStartRecording = "ReplyStartRecording";
        public const string ReplyStopRecording = "ReplyStopRecording";
        public const string ReplyTakePic = "ReplyTakePic";
    }
}
