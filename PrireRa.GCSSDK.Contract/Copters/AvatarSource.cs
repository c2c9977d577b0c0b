/*
 * Turns roll, pitch and yaw angles into two ushort channel values and a short Yaw, centred on a
 * trim value fixed at construction. UpdateAttitude writes Channel1 from roll, Channel2 from pitch
 * and Yaw from the yaw angle. Channel3 changes only through UpdateThrottle. AvatarSpeedLevel is
 * read on each UpdateAttitude call, so a new level set by UpdateAvatarSpeedLevel affects only
 * later calls.
 */
using System.Runtime.CompilerServices;

namespace PrireRa.Copters
{
    public class AvatarSource : IAvatarSource
    {
        private readonly ushort _channelTrimValue;
        private readonly ushort _channelMaxValue;
        private readonly ushort _channelMinValue;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public AvatarSource(ushort channelTrimValue, ushort channelMinValue, ushort channelMaxValue)
        {
            // The level starts at Gps, and this value scales the roll and pitch offsets from trim.
            AvatarSpeedLevel = AvatarSpeedLevel.Gps;

            _channelMaxValue = channelMaxValue;
            _channelMinValue = channelMinValue;
            _channelTrimValue = channelTrimValue;

            // All three channels start at trim, so before the first update they hold the neutral
            // value rather than zero.
            Channel2 = Channel3 = Channel1 = _channelTrimValue;
        }

        public AvatarMode AvatarMode { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public AvatarSpeedLevel AvatarSpeedLevel { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public ushort Channel1 { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public ushort Channel2 { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public ushort Channel3 { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public short Yaw { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void UpdateAttitude(float rollDegrees, float pitchDegrees, float yawDegrees)
        {
            // trim if in [-5f, 5f]
            if (rollDegrees.IsInRange(-5f, 5f))
                Channel1 = _channelTrimValue;
            else
                // Note: upon speedMode@gps, control angle=45deg, the 45f below is for the linear interpolation at specific speed mode@gps.
                Channel1 = (ushort)(rollDegrees.Limit(-45f, 45f) * (int)AvatarSpeedLevel / 45f + _channelTrimValue);

            // Pitch uses the same ±5 degree dead band and the same scaling as roll. For example,
            // with trim 1500 and a level whose integer value is 400, a pitch of 30 gives
            // 30*400/45+1500 = 1766.67, and the ushort cast truncates this to 1766.
            if (pitchDegrees.IsInRange(-5f, 5f))
                Channel2 = _channelTrimValue;
            else
                Channel2 = (ushort)(pitchDegrees.Limit(-45f, 45f) * (int)AvatarSpeedLevel / 45f + _channelTrimValue);

            // The cast truncates toward zero, so 12.9 degrees becomes 12. Yaw is passed on without
            // the dead band or the limit.
            Yaw = (short)yawDegrees;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateAvatarSpeedLevel(AvatarSpeedLevel avatarSpeedLevel)
        {
            AvatarSpeedLevel = avatarSpeedLevel;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateAvatarMode(AvatarMode mode)
        {
            AvatarMode = mode;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateThrottle(ushort ch3)
        {
            Channel3 = ch3;
        }
    }
}
