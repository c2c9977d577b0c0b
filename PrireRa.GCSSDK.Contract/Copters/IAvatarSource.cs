/*
 * Holds avatar input that the Update methods set and the getters read: attitude in degrees, speed
 * level, mode and throttle on channel 3. Channel1, Channel2 and Yaw have no update method of their
 * own. Only UpdateAttitude takes roll, pitch and yaw.
 */
namespace PrireRa.Copters
{
    using System.Runtime.Versioning;



    public interface IAvatarSource
    {
        AvatarMode AvatarMode { get; }
        AvatarSpeedLevel AvatarSpeedLevel { get; }
        ushort Channel1 { get; }
        ushort Channel2 { get; }
        ushort Channel3 { get; }
        short Yaw { get; }
        void UpdateAttitude(float rollDegrees, float pitchDegrees, float yawDegrees);
        void UpdateAvatarSpeedLevel(AvatarSpeedLevel avatarSpeedLevel);
        void UpdateAvatarMode(AvatarMode mode);
        void UpdateThrottle(ushort channel3);
    }
}
