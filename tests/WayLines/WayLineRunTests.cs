using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PrireRa.CommercialServices.Models;
using PrireRa.Copters;
using PrireRa.Geography;
using PrireRa.IndustryToolDesktop.Actions;
using PrireRa.IndustryToolDesktop.Managers;
using PrireRa.IndustryToolDesktop.Models;
using Xunit;

namespace DorreVia.Tests.WayLines
{
    /// <summary>
    /// A way-line run as FlightControlViewModel2 does it: WriteMissions, SetMissions, copter.AutoAsync, StartMonitorAsync.
    /// </summary>
    public class WayLineRunTests
    {
        private static async Task<(MissionQueueManager, WayLine)> WriteWayLine(ICopter copter)
        {
            double lat = copter.Latitude, lng = copter.Longitude;
            var wayLine = new WayLine();
            wayLine.SubItems.Add(new MissionEx { ActionType = FlightActionType.TakeOff, Altitude = 10 });
            wayLine.SubItems.Add(new MissionEx { ActionType = FlightActionType.GoTo, Latitude = lat + 0.002, Longitude = lng, Altitude = 20 });
            wayLine.SubItems.Add(new MissionEx { ActionType = FlightActionType.TakePhoto });
            wayLine.SubItems.Add(new MissionEx { ActionType = FlightActionType.GoTo, Latitude = lat + 0.002, Longitude = lng + 0.002, Altitude = 20 });
            wayLine.SubItems.Add(new MissionEx { ActionType = FlightActionType.Return });
            var manager = new MissionQueueManager { CopterModel = new CopterModel(new System.Threading.SynchronizationContext()) { Name = "fake", Copter = copter, WayLine = wayLine } };

            var waypoints = wayLine.SubItems.Cast<IMission>().ToList();
            var written = await manager.WriteMissions(waypoints);
            Assert.Equal(WriteState.Succeed, written.IsSucceed);
            manager.SetMissions(waypoints);
            return (manager, wayLine);
        }

        [Fact]
        public async Task Way_line_runs_on_the_fake_copter_take_off_waypoints_photo_return()
        {
            using (var copter = new PrireRa.Copters.FakeCopter(10, 100))
            {
                await copter.ConnectAsync();
                await copter.UnlockAsync();
                double homeLat = copter.Latitude, homeLng = copter.Longitude;
                var (manager, wayLine) = await WriteWayLine(copter);
                // written as the copter needs it: restart from the first item, take-off where the copter stands
                Assert.Equal(1f, await copter.GetParamAsync(MissionQueueManager.KEY_MIS_RESTART));
                var inCopter = (await copter.ReadMissionListAsync()).Missions.ToList();
                Assert.Equal(new[] { FlightCommand.TakeOff, FlightCommand.Waypoint, FlightCommand.MAV_CMD_DO_TAKE_PICTURE, FlightCommand.Waypoint, FlightCommand.ReturnToLaunch },
                    inCopter.Skip(1).Select(m => m.Command).ToArray());
                Assert.Equal(0, inCopter[1].Latitude);
                var visited = new List<double>();
                copter.LocationChanged += (s, e) => { lock (visited) visited.Add(GeographyUtils.CalcDistance2D(copter.Latitude, copter.Longitude, homeLat + 0.002, homeLng + 0.002)); };

                await copter.AutoAsync();
                var run = manager.StartMonitorAsync();
                Assert.Same(run, await Task.WhenAny(run, Task.Delay(15000)));

                Assert.Equal(WorkResult.Succeed, run.Result);
                Assert.Equal(5, manager.CurrMissionIndex);
                Assert.Equal(MissionExStateType.Arrived, wayLine.SubItems.Last().StateType);
                Assert.All(wayLine.SubItems.Take(4), m => Assert.Equal(MissionExStateType.Left, m.StateType));
                // flew over the second way-point, then came home and landed
                lock (visited) Assert.Contains(visited, d => d < 1);
                Assert.False(copter.IsUnlocked);
                Assert.True(GeographyUtils.CalcDistance2D(copter.Latitude, copter.Longitude, homeLat, homeLng) < 1);
            }
        }

        [Fact]
        public async Task Stopped_run_ends_canceled_and_aborts_what_is_left()
        {
            using (var copter = new PrireRa.Copters.FakeCopter(10, 1))
            {
                await copter.ConnectAsync();
                await copter.UnlockAsync();
                var (manager, wayLine) = await WriteWayLine(copter);

                await copter.AutoAsync();
                var run = manager.StartMonitorAsync();
                await Task.Delay(300);
                manager.StopMonitor();
                Assert.Same(run, await Task.WhenAny(run, Task.Delay(5000)));

                Assert.Equal(WorkResult.Canceled, run.Result);
                Assert.All(wayLine.SubItems, m => Assert.Equal(MissionExStateType.Abort, m.StateType));
            }
        }

        [Fact]
        public async Task Landing_during_take_off_cancels_the_run()
        {
            using (var copter = new PrireRa.Copters.FakeCopter(10, 1))
            {
                await copter.ConnectAsync();
                await copter.UnlockAsync();
                var (manager, wayLine) = await WriteWayLine(copter);

                await copter.AutoAsync();
                var run = manager.StartMonitorAsync();
                var sw = System.Diagnostics.Stopwatch.StartNew();
                while (copter.Altitude < 0.5 && sw.ElapsedMilliseconds < 5000) await Task.Delay(20);
                await copter.LandAsync();
                Assert.Same(run, await Task.WhenAny(run, Task.Delay(5000)));

                Assert.Equal(WorkResult.Canceled, run.Result);
                Assert.Equal(0, manager.CurrMissionIndex);
            }
        }
    }
}
