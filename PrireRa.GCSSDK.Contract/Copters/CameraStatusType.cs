/*
 * Camera states start at 16 apart from Default 0: Ready 16, Recording 17, then saving 18 and error
 * 19 following the alias.
 */
namespace PrireRa.Copters
{
    using System.Runtime.Versioning;



    public enum CameraStatusType : byte
    {
        Default,
        Ready = 16,
        Recording,
        // names the desktop (015) uses
        CAMERA_STATUS_VIDEO_RECORDING = Recording,
        CAMERA_STATUS_VIDEO_SAVING,
        CAMERA_STATUS_ERROR,
    }
}
