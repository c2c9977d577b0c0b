using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Input;
using MavlinkDrone;
using PrireRa.Communication;
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Models;
using Xunit;
using static DorreVia.Tests.FakeCopter.FakeCopterTests;
using static DorreVia.Tests.FlightControl.ConnectionTests;

namespace DorreVia.Tests.FlightPlanTab
{
    /// <summary>
    /// The circle simple action of a copter model (CopterModel makes it) flown on EHCopter over the stand-in drone on 127.0.0.1.
    /// </summary>
    public class CircleActionTests
    {
        [Fact]
        public async Task Circle_action_sets_radius_and_rate_then_circles_only_above_15_m()
        {
            using (var drone = new Drone(0))
            {
                var copter = await ConnectToDrone(new UdpConnection("127.0.0.1", drone.Port));
                // the copter goes in behind the model's setter: the handlers that setter hooks move map markers (WPF), which
                // throws on the link's receive thread under Mono
                var model = new CopterModel(UiContext.Shared);
                typeof(CopterModel).GetField("_Copter", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(model, copter);
                var circle = model.SimpleActionViewModels.Single(v => v.GetType().Name == "CircelSimpleAction");
                var execute = (ICommand)circle.GetType().GetProperty("ExecuteCircleActionCommand").GetValue(circle);
                ((ParamModel)circle.GetType().GetProperty("CircleRadius").GetValue(circle)).Value = 35;

                // on the ground nothing is sent
                execute.Execute(null);
                await Task.Delay(500);
                Assert.Equal(1000f, await copter.GetParamAsync("CIRCLE_RADIUS"));

                await copter.SetParamAsync("PILOT_SPEED_UP", 2000);
                await copter.UnlockAsync();
                Assert.True(await copter.TakeOffAsync(16));
                await WaitUntil(() => copter.Altitude >= 15, "climb");
                execute.Execute(null);
                await WaitUntil(() => (bool)circle.GetType().GetProperty("IsExecuteCircleAction").GetValue(circle), "circling");

                Assert.Equal(3500f, await copter.GetParamAsync("CIRCLE_RADIUS"));
                Assert.Equal(40f, await copter.GetParamAsync("CIRCLE_RATE"));
                await WaitUntil(() => copter.Mode == FlightMode.CIRCLE, "circle mode");
                await copter.DisconnectAsync();
            }
        }
    }
}
