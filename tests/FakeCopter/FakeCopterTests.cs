using PrireRa.Copters;
using PrireRa.Geography;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace DorreVia.Tests.FakeCopter
{
    public class FakeCopterTests
    {
        // speedScale 100: one 100 ms tick is 10 s of flight
        private static PrireRa.Copters.FakeCopter NewCopter() => new PrireRa.Copters.FakeCopter(10, 100);

        internal static async Task WaitUntil(Func<bool> condition, string what, int ms = 30000)
        {
            var sw = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(sw.ElapsedMilliseconds < ms, "timed out waiting for " + what);
                await Task.Delay(20);
            }
        }

        [Fact]
        public async Task FliesToAPointReturnsAndLands()
        {
            using (var copter = NewCopter())
            {
                var modes = new List<FlightMode>();
                int heartbeats = 0, locations = 0, states = 0;
                copter.ModeChanged += (s, e) => { lock (modes) modes.Add(e.NewValue); };
                copter.HeartbeatReceived += (s, e) => heartbeats++;
                copter.LocationChanged += (s, e) => locations++;
                copter.StateChanged += (s, e) => states++;

                await copter.ConnectAsync();
                await WaitUntil(() => copter.IsConnected && heartbeats > 0, "heartbeat");
                Assert.False(await copter.TakeOffAsync(10), "take-off while locked");

                await copter.UnlockAsync();
                Assert.True(copter.IsUnlocked);
                double homeLat = copter.Latitude, homeLng = copter.Longitude;
                Assert.True(await copter.TakeOffAsync(10));
                await WaitUntil(() => copter.Mode == FlightMode.LOITER && copter.Altitude == 10, "take-off to 10 m");

                double lat = homeLat + 0.002, lng = homeLng + 0.001;
                await copter.FlyToAsync(lat, lng);
                await WaitUntil(() => copter.Mode == FlightMode.LOITER, "arrival");
                Assert.True(GeographyUtils.CalcDistance2D(copter.Latitude, copter.Longitude, lat, lng) < 1);

                await copter.ReturnToLaunchAsync();
                await WaitUntil(() => !copter.IsUnlocked, "landing at home");
                Assert.True(GeographyUtils.CalcDistance2D(copter.Latitude, copter.Longitude, homeLat, homeLng) < 1);
                Assert.Equal(0, copter.Altitude);
                Assert.Equal(CopterState.Locked, copter.State);
                Assert.True(copter.PowerBattery.BatteryPer < 100);
                lock (modes)
                {
                    Assert.Equal(new[] { FlightMode.TAKEOFF, FlightMode.LOITER, FlightMode.GUIDED, FlightMode.LOITER, FlightMode.RTL }, modes.ToArray());
                }
                Assert.True(locations > 3 && states >= 6);
            }
        }

        [Fact]
        public async Task RunsAWrittenMissionToTheEnd()
        {
            using (var copter = NewCopter())
            {
                await copter.ConnectAsync();
                await copter.UnlockAsync();
                double lat = copter.Latitude, lng = copter.Longitude;
                var missions = new List<IMission>
                {
                    Mission.CreateInitializeMission(),
                    Mission.CreateTakeOffMission(),
                    new Mission { Command = FlightCommand.Waypoint, Latitude = lat + 0.002, Longitude = lng, Altitude = 20 },
                    new Mission { Command = FlightCommand.LoiterTime, Latitude = lat + 0.002, Longitude = lng + 0.002, Altitude = 20, Param1 = 30 },
                    new Mission { Command = FlightCommand.ReturnToLaunch },
                };
                var written = await copter.WriteMissionListAsync(missions);
                Assert.Equal(MissionReadWriteResultType.Succeeded, written.Type);
                Assert.Equal((ushort)4, missions[4].Sequence);

                // item reached while flying: (seq, lat, lng, alt), recorded on the simulation's own thread
                var track = new List<Tuple<ushort, double, double, float>>();
                copter.LocationChanged += (s, e) => track.Add(Tuple.Create(copter.CurrentMissionSeq, copter.Latitude, copter.Longitude, copter.Altitude));
                await copter.AutoAsync();
                Assert.Equal(FlightMode.AUTO, copter.Mode);
                await WaitUntil(() => copter.CurrentMissionSeq == 5 && !copter.IsUnlocked, "mission end");

                Assert.Equal(new ushort[] { 1, 2, 3, 4 }, track.Select(t => t.Item1).Distinct().ToArray());
                Assert.Contains(track, t => t.Item1 == 2 && GeographyUtils.CalcDistance(t.Item2, t.Item3, t.Item4, lat + 0.002, lng, 20) < 1);
                Assert.Contains(track, t => t.Item1 == 3 && GeographyUtils.CalcDistance(t.Item2, t.Item3, t.Item4, lat + 0.002, lng + 0.002, 20) < 1);
                Assert.True(GeographyUtils.CalcDistance2D(copter.Latitude, copter.Longitude, lat, lng) < 1);
                Assert.Equal(0, copter.Altitude);
            }
        }

        [Fact]
        public async Task LockIsRefusedInTheAirAndLandingLocks()
        {
            using (var copter = NewCopter())
            {
                await copter.ConnectAsync();
                await copter.UnlockAsync();
                await copter.TakeOffAsync(10);
                await WaitUntil(() => copter.Mode == FlightMode.LOITER, "take-off");
                await copter.LockAsync();
                Assert.True(copter.IsUnlocked);
                await copter.LandAsync();
                Assert.Equal(CopterState.Land, copter.State);
                await WaitUntil(() => !copter.IsUnlocked, "landing");
                Assert.Equal(0, copter.Altitude);
            }
        }

        [Fact]
        public async Task AMissionResumesAtItsItemUnlessRestartIsSet()
        {
            using (var copter = NewCopter())
            {
                await copter.ConnectAsync();
                await copter.UnlockAsync();
                await copter.WriteMissionListAsync(new List<IMission>
                {
                    Mission.CreateInitializeMission(),
                    Mission.CreateTakeOffMission(),
                    new Mission { Command = FlightCommand.Waypoint, Latitude = 0.05, Longitude = 0, Altitude = 20 },
                });
                await copter.AutoAsync();
                await WaitUntil(() => copter.CurrentMissionSeq == 2, "way point under way");
                await copter.HoverAsync();
                await copter.AutoAsync();
                Assert.Equal((ushort)2, copter.CurrentMissionSeq);

                await copter.HoverAsync();
                await copter.SetParamAsync("WP_RESTART", 1);
                await copter.AutoAsync();
                Assert.Equal((ushort)1, copter.CurrentMissionSeq);
                Assert.Equal(FlightMode.AUTO, copter.Mode);
            }
        }
    }
}
