using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MavlinkDrone;
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.ViewModel;
using PrireRa.IndustryToolDesktop.Actions;
using DorreVia.Tests.Desktop;
using Xunit;
using static DorreVia.Tests.FlightControl.ConnectionTests;
using static DorreVia.Tests.FlightControl.FlightControlViewModelTests;

namespace DorreVia.Tests.Payloads
{
    /// <summary>
    /// The payload boards of a drone on the link: EHCopter2 (as the connection view makes it) to the stand-in drone
    /// started with payload boards, read into the copter model's payload panels.
    /// </summary>
    public class PayloadBoardsTests
    {
        private static readonly UiContext Ui = UiContext.Shared;

        private static async Task<CopterModel> Connect(Drone drone)
        {
            StartChainTests.StartLanguageManager();   // names the ball camera
            return await ConnectModel(drone, Ui);
        }

        [Fact]
        public async Task Connected_drone_gives_the_copter_model_a_panel_for_each_payload_board()
        {
            // no position fix (as indoors): with one the copter model moves its map markers, WPF
            using (var drone = new Drone(0) { Satellites = 3 })
            {
                drone.Payloads.AddRange(new[] { "ee444f1c:1.3.450", "90ea8d29", "90ea8d29" });
                var model = await Connect(drone);
                await model.InitLoadControlViewModels(CancellationToken.None);

                var ball = Assert.IsType<BallCameraControlViewModel>(model.LoadControlViewModels[0]);
                Assert.IsType<LoudSpeakerControlViewModel>(model.LoadControlViewModels[1]);
                Assert.Equal(2, model.LoadControlViewModels.Count);
                Assert.Same(ball, model.SelectedLoadControlViewModel);
                Assert.Equal("1.3.450", model.Firmware1.SubFirmwareVersions.Single().FirmwareVersion);
                Assert.Equal(2, model.Firmware2.SubFirmwareVersions.Count);   // the speaker's two sub-boards
                Assert.Equal(EHCopter.LoadDeviceState.Reported, model.Firmware2.State);

                // the ball camera's start: its clock set (the drone reports it) and its SD card read
                Assert.True(ball.IsGettingSDInfoDone);
                Assert.Equal(32768, ball.CameraSdCardTotalSize);
                Assert.Equal(32768, ball.CameraSdCardRemainSize);
                WaitFor(() => model.LogInfos.Any(l => l.Content.StartsWith("Camera time " + DateTime.UtcNow.Year)), "camera time");
                await model.Copter.DisconnectAsync();
                Ui.AssertNoneFailed();
            }
        }

        [Fact]
        public async Task Ball_camera_calibration_sends_the_boards_command_and_reads_its_answer()
        {
            using (var drone = new Drone(0) { Satellites = 3 })
            {
                drone.Payloads.Add("ee444f1c");
                var copter = (EHCopter)(await Connect(drone)).Copter;
                Assert.True(await copter.CalibrateBallPTZ(false));
                await copter.DisconnectAsync();
            }
        }

        [Fact]
        public async Task Panorama_photo_sets_photo_mode_reads_the_camera_status_and_shoots_but_not_while_recording()
        {
            using (var drone = new Drone(0) { Satellites = 3 })
            {
                var model = await Connect(drone);
                var copter = model.Copter;
                Assert.True(await new TakePhotoEvent(copter).GoToDo(new CancellationTokenSource()));
                Assert.Equal(CameraStatusType.Ready, copter.CameraStatus);
                WaitFor(() => model.LogInfos.Any(l => l.Content == "Photo 1"), "the drone's photo");

                // recording: the camera keeps its video mode, so no photo
                Assert.Equal(DoCameraCommandResult.Successful, await copter.DoNewCameraCommandAsync(1, NewCameraCommand.START_VIDOE_REC));
                Assert.False(await new TakePhotoEvent(copter).GoToDo(new CancellationTokenSource()));
                Assert.Equal(CameraStatusType.CAMERA_STATUS_VIDEO_RECORDING, copter.CameraStatus);
                await copter.DisconnectAsync();
            }
        }
    }
}
