/*
 * EHCopter2 adds to the library copter a reboot call, a reset of identity, connection and
 * telemetry fields, and its own rule for when channel values get written.
 */
using System.Threading.Tasks;
using PrireRa.Communication;
using PrireRa.Copters;

namespace PrireRa.IndustryToolDesktop.Models
{
    internal class EHCopter2 : EHCopter
    {
        public EHCopter2(IConnection connection, bool autoSendHeartbeat = true, bool autoRequestData = true) : base(connection, autoSendHeartbeat, autoRequestData)
        {
        }
        // 重启飞控 (FCSFirmwareUpdateViewModel: after an old flight controller got the new firmware)
        public Task ResetCopter() => RebootAsync();

        /// <summary>
        /// Zeroes or clears type, firmware, connection, heartbeat, motion, attitude and battery
        /// fields, then sets IsCoveredChannelByGCS, which skips the zeroing write in
        /// EnsureChannelsSetAsync.
        /// </summary>
        public void ResetToInitState()
        {
            base.ApType = ApType.Undefined;
            base.CopterType = PrireRaCopterType.UNDEFINED;
            base.GroundSpeed = 0;
            base.ClimbSpeed = 0;
            base.Altitude = 0;
            this.FirmwareVersion = null;
            IsAbsolutelyConnected = false;
            HeartbeatCount = 0;

            Yaw = 0;
            Pitch = 0;
            Roll = 0;

            PowerBattery.BatteryPer = 0;

            IsNewFCS = false;
            IsCoveredChannelByGCS = true;
        }

        protected override async Task EnsureChannelsSetAsync()
        {
            // Continues only for non-P1 types whose DesiredChannel1 to 4 each equal exactly 0; a
            // null also returns here, since null compared with 0 is unequal.
            if (this.ApType == ApType.P1 || this.DesiredChannel1 != 0 || this.DesiredChannel2 != 0 || this.DesiredChannel3 != 0 || this.DesiredChannel4 != 0)
            {
                return;
            }

            if (!this.IsCoveredChannelByGCS)
            {
                // ConfigureAwait(false) lets the continuation run off the caller's context.
                await this.SetChannelsAsync(0, 0, 0, 0, 0, 0, 0, 0).ConfigureAwait(false);
            }

            // && binds tighter than ||, so any set desired channel differing from its current
            // value triggers one write.
            if (this.DesiredChannel1 != null && this.Channel1 != this.DesiredChannel1 || this.DesiredChannel2 != null && this.Channel2 != this.DesiredChannel2 || this.DesiredChannel3 != null && this.Channel3 != this.DesiredChannel3 || this.DesiredChannel4 != null && this.Channel4 != this.DesiredChannel4 || this.DesiredChannel5 != null && this.Channel5 != this.DesiredChannel5 || this.DesiredChannel6 != null && this.Channel6 != this.DesiredChannel6 || this.DesiredChannel7 != null && this.Channel7 != this.DesiredChannel7 || this.DesiredChannel8 != null && this.Channel8 != this.DesiredChannel8)
            {
                await this.SetChannelsAsync().ConfigureAwait(false);
            }

        }
    }
}
