using System;
using System.Threading;
using System.Threading.Tasks;
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.ViewModel;
using PrireRa.Protocols.MAVLink;
using Xunit;
using static DorreVia.Tests.FlightControl.ConnectionTests;

namespace DorreVia.Tests.Parameters
{
    public class CalibrationTests
    {
        /// <summary>A fake copter that hands the compass view model sensor samples as EHCopter does on RAW_IMU/SCALED_IMU2/SENSOR_OFFSETS.</summary>
        private class SensorCopter : PrireRa.Copters.FakeCopter
        {
            public SensorCopter() : base(10, 100) { }

            public void Offsets(float x, float y, float z)
            {
                MagOftX = x; MagOftY = y; MagOftZ = z;
                OnSensorOffsetsReceived();
            }

            // mag2 null: a drone with one compass (no SCALED_IMU2)
            public void Sample(short[] acc, double[] mag, double[] mag2)
            {
                AccX2 = AccX = acc[0]; AccY2 = AccY = acc[1]; AccZ2 = AccZ = acc[2];
                if (mag2 != null)
                {
                    MagX2 = (short)Math.Round(mag2[0]); MagY2 = (short)Math.Round(mag2[1]); MagZ2 = (short)Math.Round(mag2[2]);
                    OnScaleImu2Received();
                }
                MagX = (short)Math.Round(mag[0]); MagY = (short)Math.Round(mag[1]); MagZ = (short)Math.Round(mag[2]);
                OnSensorDataReceived();
            }
        }

        // the calibration's samples: the compasses centred on c1 and c2 (c2 null: one compass) turned round until it has its result
        private static void TurnAround(SensorCopter copter, CompassCalibrateViewModel vm, double[] c1, double[] c2)
        {
            const int n = 420;
            for (int k = 0; k < n && vm.Step != CompassCalibrationStepState.Result; k++)
            {
                // points spread over a sphere of radius 400 (Fibonacci lattice, visited in a scattered order),
                // turned level and nose-down in turn so both the horizontal and the vertical circle fill
                int i = k * 97 % n;
                double z = 1 - 2 * (i + 0.5) / n, r = Math.Sqrt(1 - z * z), a = i * Math.PI * (3 - Math.Sqrt(5));
                double[] u = { r * Math.Cos(a), r * Math.Sin(a), z };
                var acc = k % 2 == 0 ? new short[] { 0, 0, -1000 } : new short[] { -1000, 0, 0 };
                copter.Sample(acc, new[] { c1[0] + 400 * u[0], c1[1] + 400 * u[1], c1[2] + 400 * u[2] },
                    c2 == null ? null : new[] { c2[0] + 400 * u[0], c2[1] + 400 * u[1], c2[2] + 400 * u[2] });
            }
            Assert.Equal(CompassCalibrationStepState.Result, vm.Step);
            WaitFor(() => !vm.IsCalculation, "fitted");
        }

        [Fact]
        public async Task Compass_calibration_fits_the_samples_and_sets_both_compasses_offsets()
        {
            using (var copter = new SensorCopter())
            {
                await copter.ConnectAsync();
                await copter.SetParamAsync("COMPASS_OFS2_X", 5);
                var vm = new CompassCalibrateViewModel { Copter = copter };
                vm.ViewLoadedCommand.Execute(null);
                vm.NextStepCommand.Execute(null);
                Assert.Equal(CompassCalibrationStepState.Step2, vm.Step);

                copter.Offsets(10, 20, 30);
                TurnAround(copter, vm, new double[] { 100, -50, 30 }, new double[] { -40, 60, 80 });

                Assert.InRange(await copter.GetParamAsync("COMPASS_OFS_X"), 10 - 100 - 1, 10 - 100 + 1);
                Assert.InRange(await copter.GetParamAsync("COMPASS_OFS_Y"), 20 + 50 - 1, 20 + 50 + 1);
                Assert.InRange(await copter.GetParamAsync("COMPASS_OFS_Z"), 30 - 30 - 1, 30 - 30 + 1);
                WaitFor(() => copter.GetParamAsync("COMPASS_OFS2_Z").Result != 0, "second compass set");
                Assert.InRange(await copter.GetParamAsync("COMPASS_OFS2_X"), 5 + 40 - 1, 5 + 40 + 1);
                Assert.InRange(await copter.GetParamAsync("COMPASS_OFS2_Y"), -60 - 1, -60 + 1);
                Assert.InRange(await copter.GetParamAsync("COMPASS_OFS2_Z"), -80 - 1, -80 + 1);
                Assert.True(vm.IsPassed);
                Assert.True(vm.DeviationBefore > 10);
            }
        }

        [Fact]
        public async Task Compass_calibration_of_a_one_compass_drone_that_sent_no_offsets_writes_none()
        {
            using (var copter = new SensorCopter())
            {
                await copter.ConnectAsync();
                var vm = new CompassCalibrateViewModel { Copter = copter };
                vm.ViewLoadedCommand.Execute(null);
                vm.NextStepCommand.Execute(null);
                TurnAround(copter, vm, new double[] { 100, -50, 30 }, null);
                Thread.Sleep(1000);
                Assert.Equal(0f, await copter.GetParamAsync("COMPASS_OFS_X"));
                Assert.Equal(0f, await copter.GetParamAsync("COMPASS_OFS2_X"));
            }
        }

        [Fact]
        public async Task IMU_six_sided_calibration_steps_through_six_sides_on_the_fake_copter()
        {
            using (var copter = new PrireRa.Copters.FakeCopter(10, 100))
            {
                await copter.ConnectAsync();
                var vm = new IMUCalibrateViewModel { SelectedCopter = copter };
                vm.ViewLoaded.Execute(null);
                Assert.True(vm.IsNextButtonEnabled);
                for (int side = 1; side <= 6; side++)
                {
                    Assert.False(vm.IsShowedResultView);
                    vm.DoNextStepCommand.Execute(null);
                    Assert.Equal(side, vm.Step);
                }
                Assert.True(vm.IsShowedResultView);
                Assert.True(vm.IsResultSuccess);
                Assert.False(vm.IsShowedNextStepView);
            }
        }

        [Fact]
        public async Task A_drones_sensor_stream_and_calibration_texts_reach_the_calibration_view_models()
        {
            using (var peer = new CopterEnd())
            {
                var copter = new EHCopter(peer.Link());
                var imu = new IMUCalibrateViewModel { SelectedCopter = copter };
                int samples = 0, offsets = 0;
                copter.SensorDataReceived += (s, e) => samples++;
                copter.SensorOffsetsReceived += (s, e) => offsets++;
                await copter.ConnectAsync();
                try
                {
                    peer.Send(MSG.RAW_IMU, w => { w.Write(0UL); foreach (short v in new short[] { 1, 2, -1000, 0, 0, 0, 301, -302, 303 }) w.Write(v); });
                    peer.Send(MSG.SENSOR_OFFSETS, w => { w.Write(new byte[36]); w.Write((short)-11); w.Write((short)12); w.Write((short)-13); });
                    peer.Text(6, "STEP3: PLACE STILL WITH NOSE UP");
                    WaitFor(() => imu.Step == 3, "step 3");
                    Assert.True(imu.IsNextButtonEnabled);
                    Assert.Equal(1, samples);
                    Assert.Equal(1, offsets);
                    Assert.Equal(-1000, copter.AccZ);
                    Assert.Equal(-302, copter.MagY);
                    Assert.Equal(-13f, copter.MagOftZ);

                    peer.Text(6, "Calibration failed!");
                    WaitFor(() => imu.IsShowedResultView, "result");
                    Assert.False(imu.IsResultSuccess);
                }
                finally
                {
                    await copter.DisconnectAsync();
                }
            }
        }
    }
}
