/*
 * Simulates a connected copter for the desktop tool. The constructor seeds fixed telemetry:
 * position, battery, yaw and copter type. Between a successful connect and a disconnect or
 * dispose, a one-second timer keeps overwriting altitude, GPS satellite count, flight mode,
 * failsafe and ground speed. The faked values therefore start changing only after one of the
 * ConnectAsync overloads completes. ResetPosition lets callers move the simulated copter.
 */
using PrireRa.Communication;
using PrireRa.Copters;
using System;
using System.Threading.Tasks;

namespace PrireRa.IndustryToolDesktop.Models
{
    internal class FakeCopter2 : FakeCopter
    {
        /// <summary>
        /// Elapsed fires on a thread-pool thread, so the telemetry writes in Timer_Elapsed happen
        /// off the caller's thread.
        /// </summary>
        private readonly System.Timers.Timer timer = new System.Timers.Timer();
        private int i = 2;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public FakeCopter2(int takeOffTargetAltitude, int speedScale, IConnection connection = null) : base(takeOffTargetAltitude, speedScale, connection)
        {
            this.Altitude = 50.3f;
            this.PowerBattery.Voltage = 83.15f;
            this.PowerBattery.BatteryPer = (byte)90;
            this.Longitude = 113.4098079;
            this.Latitude = 23.1495618;
            this.PowerBattery.Current = 502.4f;
            this.PowerBattery.BatteryTemperature = 20;
            this.Yaw = 1.2f;
            this.ApType = ApType.E386;
            this.CopterType = PrireRaCopterType.E386r;
            this.IsNewFCS = true;
            PowerBattery.BatteryPer = 30;
            this.ArmState = ArmStateType.Lock;
            this.IsUnlocked = true;
            timer.Elapsed += Timer_Elapsed;
            // The interval is set here but the timer is not started; both connect overrides start
            // it after the base connect finishes.
            timer.Interval = 1000;
       }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override async System.Threading.Tasks.Task ConnectAsync()
        {
            await base.ConnectAsync();
            timer.Start();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override async Task ConnectAsync(AdaptationType type = AdaptationType.Vaild)
        {
            await base.ConnectAsync(type);
            timer.Start();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override async Task DisconnectAsync()
        {
            await base.DisconnectAsync();
            // The timer stops only after the base disconnect completes, so ticks can still land
            // while disconnecting.
            timer.Stop();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void Dispose()
        {
            base.Dispose();

            timer.Stop();
            timer.Dispose();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ResetPosition(double lat, double lng, float? alt)
        {
            this.Latitude = lat;
            this.Longitude = lng;
            // A null altitude keeps the current one, so only latitude and longitude move.
            this.Altitude = alt != null ? alt.Value : this.Altitude;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            this.Altitude = 50;
            // Reads the first GPS entry, so GPSs must hold at least one; counts above 12 are
            // clamped to 12 on every tick.
            if (this.GPSs[0].SatCount > 12)
            {
                this.GPSs[0].SatCount = 12;
            }
            this.Mode = FlightMode.LOITER;
            this.FailSafeType = FailSafeType.FS_NO_GPS;
            // Next's upper bound is exclusive, giving a whole-number speed from 50 to 99; a new
            // Random is created each tick.
            this.GroundSpeed = new Random().Next(50, 100);
        }
    }
}
