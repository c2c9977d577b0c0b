using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Models;
using Xunit;

namespace DorreVia.Tests.FlightControl
{
    /// <summary>
    /// The flight screen's copter calls (CopterModel.TakeOff/Hover/Land/ReturnToLaunch, which FlightControlViewModel2
    /// calls after its slider dialog; unlock as SlideToUnlockViewModel sends it) on the fake copter, with CopterModel
    /// following the copter's events.
    /// </summary>
    public class FlightCommandTests
    {
        // the copter layer's UI context (see ConnectionTests)
        static FlightCommandTests() => System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(ConnectionTests).TypeHandle);

        /// <summary>
        /// Stands for the WPF dispatcher CopterModel hands its UI work to: runs it in place; what needs WPF (the map
        /// markers) can't run under Mono and is kept here instead of stopping the copter's thread.
        /// </summary>
        internal class UiContext : SynchronizationContext
        {
            public readonly ConcurrentQueue<Exception> Failed = new ConcurrentQueue<Exception>();

            public override void Send(SendOrPostCallback d, object state)
            {
                try { d(state); } catch (Exception e) { Failed.Enqueue(e); }
            }

            public override void Post(SendOrPostCallback d, object state) => ThreadPool.QueueUserWorkItem(_ => Send(d, state));
        }

        [Fact]
        public async Task Unlock_take_off_hover_return_and_land_through_the_copter_model()
        {
            var ui = new UiContext();
            var model = new CopterModel(ui) { Copter = new PrireRa.Copters.FakeCopter(10, 10) };
            var copter = model.Copter;
            await copter.ConnectAsync();
            model.IsShowUnlockButton = false;

            await copter.UnlockAsync();
            Assert.True(copter.IsUnlocked);
            Assert.True(await model.TakeOff(10));
            Assert.True(model.IsEnabledTakeOffBtn);
            ConnectionTests.WaitFor(() => copter.Mode == FlightMode.LOITER && copter.Altitude == 10, "take off to 10 m");

            await copter.FlyToAsync(copter.Latitude + 0.002, copter.Longitude);
            Assert.Equal(FlightMode.GUIDED, copter.Mode);
            await model.Hover();
            Assert.Equal(FlightMode.LOITER, copter.Mode);

            await model.ReturnToLaunch();
            Assert.Equal(FlightMode.RTL, copter.Mode);
            ConnectionTests.WaitFor(() => !copter.IsUnlocked, "returned home, landed and locked", 30, () => $"{copter.Mode} {copter.Altitude} {copter.State} {ui.Failed.Count}");
            // CopterModel's IsUnlocked handler shows the unlock button again
            Assert.True(model.IsShowUnlockButton);

            await copter.UnlockAsync();
            Assert.True(await model.TakeOff(10));
            ConnectionTests.WaitFor(() => copter.Mode == FlightMode.LOITER && copter.Altitude == 10, "second take off");
            model.IsShowUnlockButton = false;
            await model.Land();
            Assert.Equal(FlightMode.LAND, copter.Mode);
            ConnectionTests.WaitFor(() => !copter.IsUnlocked, "landed and locked", 30);
            Assert.True(model.IsShowUnlockButton);

            await copter.DisconnectAsync();
            model.Dispose();
        }
    }
}
