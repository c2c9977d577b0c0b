using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PrireRa.CommercialServices.Models;
using PrireRa.Copters;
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
                var manager = new MissionQueueManager { CopterModel = new CopterModel(new SynchronizationContext()) { Name = "fake", Copter = copter, WayLine = wayLine } };
                var waypoints = wayLine.SubItems.Cast<IMission>().ToList();
                Assert.Equal(WriteState.Succeed, (await manager.WriteMissions(waypoints)).IsSucceed);
                manager.SetMissions(waypoints);

                await copter.AutoAsync();
                var run = manager.StartMonitorAsync();
                var sw = System.Diagnostics.Stopwatch.StartNew();
                while (copter.Altitude < 0.5 && sw.ElapsedMilliseconds < 30000) await Task.Delay(20);
                await copter.LandAsync();
                Assert.Same(run, await Task.WhenAny(run, Task.Delay(30000)));

                Assert.Equal(WorkResult.Canceled, run.Result);
                Assert.Equal(0, manager.CurrMissionIndex);
            }
        }
    }
}
