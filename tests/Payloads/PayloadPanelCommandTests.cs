using System;
using System.Threading.Tasks;
using DorreVia.Tests.Database;
using MavlinkDrone;
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.ViewModel;
using PrireRa.IndustryToolDesktop.Views;
using Xunit;
using static DorreVia.Tests.FlightControl.ConnectionTests;
using static DorreVia.Tests.FlightControl.FlightControlViewModelTests;

namespace DorreVia.Tests.Payloads
{
    /// <summary>
    /// The copter's video and gimbal controls of the flight screen: the PTZ sliders (SliderForPTZCameraControlView4) and
    /// the video address of the camera window (CameraButtonsView4), both on the selected copter's ImageViewModel.
    /// </summary>
    public class PayloadPanelCommandTests
    {
        // runs on the UI thread, as the program runs a button's command: the DispatcherTimers the view models make there
        // tick there; what it threw fails the caller
        internal static void OnDispatcher(Action action)
        {
            Exception failed = null;
            UiContext.Shared.Send(_ => { try { action(); } catch (Exception e) { failed = e; } }, null);
            if (failed != null) throw new AggregateException(failed);
        }

        [Fact]
        public async Task Ptz_slider_pressed_sends_the_gimbal_roll_and_pitch_to_the_drone()
        {
            // no position fix (as indoors): with one the copter model moves its map markers, WPF
            using (var drone = new Drone(0) { Satellites = 3 })
            {
                var ui = UiContext.Shared;
                var model = await ConnectModel(drone, ui);
                var image = model.ImageViewModel;
                var copter = model.Copter;

                // SR1 (roll, channel 6) and SR2 (pitch, channel 7) moved, then SR2 pressed and released
                OnDispatcher(() =>
                {
                    image.DesireChannel6 = 1400;
                    image.DesireChannel7 = 1700;
                    image.CameraPitchMouseDownCommand.Execute(null);
                });
                WaitFor(() => copter.Channel6 == 1400 && copter.Channel7 == 1700, "the drone's gimbal channels", 30, () => $"{copter.Channel6} {copter.Channel7}");
                OnDispatcher(() => image.CameraPitchMouseUpCommand.Execute(null));

                // as the copter model at its end: the sending stops before the link closes
                OnDispatcher(() => image.Dispose());
                await copter.DisconnectAsync();
                ui.AssertNoneFailed();
            }
        }

        [Fact]
        public async Task Video_address_submitted_in_the_camera_window_is_stored_with_the_drone()
        {
            using (new TempDatabase())
            {
                var model = new CopterModel(UiContext.Shared) { Name = "video", CopterId = "V1", Copter = (ICopter)Activator.CreateInstance(FakeCopter2, 10, 2, null) };
                await SystemEnvir.DataProvider.AddDrone(null, model);

                // the address box (RenameTextBlock4) submits its text
                model.ImageViewModel.NewImageUrlSubmited4Command.Execute(new NewNameChangedEventArgs(null, "rtsp://127.0.0.1:8554/live"));
                var client = TempDatabase.Client();
                WaitFor(() => client.FindCopterAsync("V1").Result.StreamUrl == "rtsp://127.0.0.1:8554/live", "stored address");
            }
        }
    }
}
