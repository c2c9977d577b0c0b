/*
 * Byte camera command codes numbered upward from 0 with jumps, so the values 11, 14, 15 and 33
 * have no member.
 */
namespace PrireRa.Copters
{
    using System.Runtime.Versioning;



    public enum CameraCommand : byte
    {
        GetCameraStatus,
        StartRecord,
        StopRecord,
        PhotoShoot,
        GetVideoResolution,
        SetVideoResolution,
        GetDigitalZoom,
        SetDigitalZoom,
        GetCameraTime,
        SetCameraTime,
        GetVersion,
        /// <summary>
        /// The explicit value restarts counting after GetVersion 10, so SetISO is 13.
        /// </summary>
        GetISO = 12,
        SetISO,
        /// <summary>
        /// Jumps to 16. SetPhotoCaptureMode through GetPowerStatus then run from 17 to 32.
        /// </summary>
        GetPhotoCaptureMode = 16,
        SetPhotoCaptureMode,
        GetPhotoSize,
        SetPhotoSize,
        GetPhotoQuality,
        SetPhotoQuality,
        GetPhotoStamp,
        SetPhotoStamp,
        GetSystemType,
        SetSystemType,
        SetFormat,
        DefaultSetting,
        GetDualStream,
        SetDualStream,
        GetWiFiStatus,
        SetWiFiStatus,
        GetPowerStatus,
        /// <summary>
        /// Set explicitly to 34, which skips 33 after GetPowerStatus.
        /// </summary>
        GetPhotoVideoMode = 34,
        // name the desktop (015) uses
        CURRENT_TIME = SetCameraTime,
    }
}
