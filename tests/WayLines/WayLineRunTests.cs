using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PrireRa.CommercialServices.Models;
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Actions;
using PrireRa.IndustryToolDesktop.Managers;
using PrireRa.IndustryToolDesktop.Models;
using Xunit;
using static DorreVia.Tests.FakeCopter.FakeCopterTests;
using FlightMode = PrireRa.Copters.FlightMode;

namespace DorreVia.Tests.WayLines
{
    /// <summary>
    /// A way-line run as FlightControlViewModel2 does it: WriteMissions, SetMissions, copter.AutoAsync, StartMonitorAsync.
    /// </summary>
    public class WayLineRunTests
    {
        private static async Task<(MissionQueueManager, Task<WorkResult>)> Run(ICopter copter, WayLine wayLine)
        {
            var manager = new MissionQueueManager { CopterModel = new CopterModel(UiContext.Shared) { Name = "fake", Copter = copter, WayLine = wayLine } };
            var waypoints = wayLine.SubItems.Cast<IMission>().ToList();
            Assert.Equal(WriteState.Succeed, (await manager.WriteMissions(waypoints)).IsSucceed);
            manager.SetMissions(waypoints);
            await copter.AutoAsync();
            return (manager, manager.StartMonitorAsync());
        }

        // a copter whose first way-line write times out
        private class WriteFailsOnce : PrireRa.Copters.FakeCopter
        {
            private bool _failed;

            public WriteFailsOnce() : base(10, 1) { }

            public override Task<MissionReadWriteResult> WriteMissionListAsync(IList<IMission> missions, int? millisecondsTimeout = null)
            {
                if (_failed) return base.WriteMissionListAsync(missions, millisecondsTimeout);
                _failed = true;
                throw new TimeoutException();
            }
        }

        [Fact]
        public async Task A_way_line_write_that_failed_can_be_written_again()
        {
            using (var copter = new WriteFailsOnce())
            {
                await copter.ConnectAsync();
                var manager = new MissionQueueManager { CopterModel = new CopterModel(UiContext.Shared) { Name = "fake", Copter = copter, WayLine = new WayLine() } };
                var missions = new List<IMission> { new MissionEx { ActionType = FlightActionType.TakeOff, Altitude = 10 } };
                await Assert.ThrowsAsync<TimeoutException>(() => manager.WriteMissions(missions));
                Assert.Equal(WriteState.Succeed, (await manager.WriteMissions(missions)).IsSucceed);
            }
        }

        [Fact]
        public async Task Landing_during_take_off_cancels_the_run()
        {
            using (var copter = new PrireRa.Copters.FakeCopter(10, 1))
            {
                await copter.ConnectAsync();
                await copter.UnlockAsync();
                var wayLine = new WayLine();
                wayLine.SubItems.Add(new MissionEx { ActionType = FlightActionType.TakeOff, Altitude = 10 });
                wayLine.SubItems.Add(new MissionEx { ActionType = FlightActionType.GoTo, Latitude = copter.Latitude + 0.002, Longitude = copter.Longitude, Altitude = 20 });
                wayLine.SubItems.Add(new MissionEx { ActionType = FlightActionType.Return });
                var (manager, run) = await Run(copter, wayLine);
                await WaitUntil(() => copter.Altitude >= 0.5, "climbing");
                await copter.LandAsync();
                Assert.Same(run, await Task.WhenAny(run, Task.Delay(30000)));

                Assert.Equal(WorkResult.Canceled, run.Result);
                Assert.Equal(0, manager.CurrMissionIndex);
            }
        }

        [Fact]
        public async Task Panorama_item_holds_the_copter_through_its_robot_and_a_stop_ends_the_run_canceled()
        {
            using (var copter = new PrireRa.Copters.FakeCopter(10, 10))
            {
                await copter.ConnectAsync();
                await copter.UnlockAsync();
                copter.HasBallCamera = true;
                var wayLine = new WayLine();
                wayLine.SubItems.Add(new MissionEx { ActionType = FlightActionType.TakeOff, Altitude = 10 });
                wayLine.SubItems.Add(new MissionEx { ActionType = FlightActionType.Panorama });
                wayLine.SubItems.Add(new MissionEx { ActionType = FlightActionType.Return });
                var panorama = Assert.IsType<PanoramaAction>(((MissionEx)wayLine.SubItems[1]).Action);
                var (manager, run) = await Run(copter, wayLine);
                // after the take-off the panorama's robot starts with holding the copter where it is
                await WaitUntil(() => panorama.IsShowProgressBar && copter.Mode == FlightMode.LOITER, "panorama holding");
                Assert.Equal(1, manager.CurrMissionIndex);
                Assert.Equal(FlightMode.LOITER, copter.Mode);
                manager.StopMonitor();
                Assert.Same(run, await Task.WhenAny(run, Task.Delay(30000)));

                Assert.Equal(WorkResult.Canceled, run.Result);
                Assert.Equal(1, manager.CurrMissionIndex);
                Assert.False(panorama.IsShowProgressBar);
                Assert.Equal(MissionExStateType.Abort, wayLine.SubItems[2].StateType);
            }
        }
    }
}
