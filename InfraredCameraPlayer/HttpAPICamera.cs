/*
 * Adds no members; derived classes must implement every abstract CameraBase member.
 */
namespace InfraredCameraPlayer
{
    internal abstract class HttpAPICamera : CameraBase
    {
    }
}
