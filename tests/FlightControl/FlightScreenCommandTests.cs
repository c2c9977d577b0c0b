using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Actions;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.ViewModel;
using PrireRa.Protocols.MAVLink;
using Xunit;
using static DorreVia.Tests.FlightControl.ConnectionTests;

namespace DorreVia.Tests.FlightControl
{
    /// <summary>
    /// The flight screen's buttons beside the operations (OperationView4Ex) and in the airframe's parameter view
    /// (DroneParamSettingView), on a copter linked to the stand-in drone.
    /// </summary>
    public class FlightScreenCommandTests
    {
        private const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

        [Fact]
        public Task Parameter_view_read_reads_the_airframe_parameters_from_the_drone() => FlightControlViewModelTests.OnDroneCopter((drone, model, ui) =>
        {
            var vm = FlightControlViewModelTests.ViewModelSelecting(model, ui);
            // the constructor's parameter list, and the set FlightTimerViewModel gives an old flight controller, shown
            typeof(FlightControlViewModel2).GetField("Params", Private).SetValue(vm, new List<ParamModel>());
            var set = new OldFCDroneCommonParams();
            model.FSParamsCache = vm.SelectedFSParams = set;

            vm.ReadParamsCommand.Execute(null);   // the airframe's parameter view (DroneParamSettingView): Read
            WaitFor(() => vm.IsGetParamListSuccess, "parameters read", 30, () => string.Join(" | ", ui.Failed));
            Assert.Equal((500f, 250f, 0f), (set.WPNAV_SPEED.Value, set.WPNAV_SPEED_UP.Value, set.FS_GCS_ENABLE.Value));
            return Task.CompletedTask;
        });

        [Fact]
        public Task Pwm_output_sends_the_pwm_command_and_its_answer_is_awaited() => FlightControlViewModelTests.OnDroneCopter((drone, model, ui) =>
        {
            var vm = FlightControlViewModelTests.ViewModelSelecting(model, ui);
            vm.SelectedCopter = model.Copter;
            typeof(FlightControlViewModel2).GetField("_action", Private).SetValue(vm, new AdjustPwmAction());   // as the constructor
            bool acked = false;
            ((EHCopter)model.Copter).InternalCopter.ReceivedCommandAck += (s, e) => acked |= e.Command == MAV_CMD.DO_LAND_START;

            OnContext(ui, () => vm.PwmExecuteCommand.Execute(null));
            WaitFor(() => acked, "PWM command answered");
            // the action's values: channel 9, output off, 800 µs twice
            Assert.Equal(new[] { 9f, 0, 800, 0, 800, 0 }, drone.PwmOutput);
            return Task.CompletedTask;
        });

        [Fact]
        public Task Open_landing_gear_puts_the_drones_gear_down() => FlightControlViewModelTests.OnDroneCopter((drone, model, ui) =>
        {
            var vm = FlightControlViewModelTests.ViewModelSelecting(model, ui);
            vm.SelectedCopter = model.Copter;

            vm.OpenLandGearCommand.Execute(null);
            WaitFor(() => model.Copter.StatusText == "LandingGear: DEPLOY", "landing gear down");   // as the drone reports it
            WaitFor(() => vm.IsCanOperationTheFeet, "gear button enabled again");
            return Task.CompletedTask;
        });

        [Fact]
        public Task Continue_resumes_a_paused_guided_flight_and_hover_now_holds_the_drone() => FlightControlViewModelTests.OnDroneCopter(async (drone, model, ui) =>
        {
            var copter = (EHCopter)model.Copter;
            var vm = FlightControlViewModelTests.ViewModelSelecting(model, ui);
            await copter.UnlockAsync();
            WaitFor(() => copter.TakeOffAsync(3).Result, "take-off accepted");
            WaitFor(() => copter.Altitude > 2.9, "take off");
            double lat = copter.Latitude + 0.0002;   // 22 m north
            await copter.FlyToAsync(lat, copter.Longitude, 3);
            await copter.PauseGuidedAsync();   // as the pause button sends it to a new flight controller

            vm.TestGuidedContinueCommand.Execute(null);
            WaitFor(() => Math.Abs(copter.Latitude - lat) < 1e-5, "flown on to the point", 30, () => $"{copter.Latitude} {copter.Mode}");
            vm.TestHoverCommand.Execute(null);
            WaitFor(() => copter.Mode == FlightMode.LOITER, "hover");
        });
    }
}
