// Stand-in for TalkBoxedFoundation (outside library, not served): the date-time format the infrared camera's
// time setting (015 InfraredCameraControlViewModel2) is sent in.
namespace TalkBoxedFoundation.Utility
{
    public static class GLOBAL
    {
        public const string DATE_TIME_FORMAT_PLUS = "yyyy-MM-dd HH:mm:ss";
    }
}
