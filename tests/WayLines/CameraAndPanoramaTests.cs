using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PrireRa.CommercialServices.Models;
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Actions;
using PrireRa.IndustryToolDesktop.Models;
using Xunit;

namespace DorreVia.Tests.WayLines
{
    public class CameraAndPanoramaTests
    {
        [Fact]
        public async Task Video_item_stores_its_gimbal_angle_and_fails_on_a_copter_without_a_ball_camera()
        {
            var mission = new MissionEx { ActionType = FlightActionType.StartVideo };
            var action = Assert.IsType<StartVideoAction>(mission.Action);

            // stored and read back through the flight plan's action (the base reads it dynamically)
            action.SetValueByFlightAction(new StartVideoFlightAction { Angle = 45 }, mission);
            Assert.Equal(45, action.Angle);
            var stored = (StartVideoFlightAction)action.ReturnNewMatchedFlightAction();
            action.Angle = 30;
            action.CopyValueToFlightAction(stored, mission);
            Assert.Equal(30, stored.Angle);

            using (var copter = new PrireRa.Copters.FakeCopter(10, 1))
            {
                Assert.Equal(WorkResult.Failed, await action.DoWork(copter, null, new CancellationTokenSource()));
            }
        }

        private static float Pwm(float pitch) => 1500 - 100f / 360f * 16 * pitch;

        private static double[] Pitches(PanoramaMissionExCollection panorama) =>
            panorama.Where(m => m.Command == FlightCommand.MAV_CMD_CUSTOM_DO_CONTROL_CAMERA).Select(m => Math.Round(m.Param4, 3)).ToArray();

        [Fact]
        public void Panorama_way_line_turns_through_each_bearing_at_three_pitches_and_follows_angle_and_pitch_changes()
        {
            // built as the flight plan does: the point, then each bearing's pitches (set after the angle: they move the turns)
            var panorama = new PanoramaMissionExCollection(90, -45, -20, -5, new GMap.NET.PointLatLng(30, 114));

            // the point, a turn to look straight down and a photo, then per bearing three turns each with a photo,
            // the pitch order alternating from one bearing to the next
            Assert.Equal(3 + 4 * 6, panorama.Count);
            Assert.Equal(30, panorama[0].Latitude);
            Assert.All(panorama.Skip(1).Where((m, i) => i % 2 == 1), m => Assert.Equal(FlightCommand.MAV_CMD_DO_DIGICAM_CONTROL, m.Command));
            Assert.Equal(new[] { 0f, 0, 0, 0, 9000, 9000, 9000, 18000, 18000, 18000, 27000, 27000, 27000 },
                panorama.Where(m => m.Command == FlightCommand.MAV_CMD_CUSTOM_DO_CONTROL_CAMERA).Select(m => m.Param2).ToArray());
            var p = new[] { Pwm(-90), Pwm(-45), Pwm(-20), Pwm(-5), Pwm(-5), Pwm(-20), Pwm(-45), Pwm(-45), Pwm(-20), Pwm(-5), Pwm(-5), Pwm(-20), Pwm(-45) };
            Assert.Equal(p.Select(x => Math.Round(x, 3)), Pitches(panorama));

            // a new angle rebuilds the bearings behind the point; a new pitch moves only its own turns
            panorama.EachAngle.Value = 120;
            Assert.Equal(3 + 3 * 6, panorama.Count);
            panorama.PTZPitchAngle1.Value = -80;
            p = new[] { Pwm(-90), Pwm(-80), Pwm(-20), Pwm(-5), Pwm(-5), Pwm(-20), Pwm(-80), Pwm(-80), Pwm(-20), Pwm(-5) };
            Assert.Equal(p.Select(x => Math.Round(x, 3)), Pitches(panorama));
        }
    }
}
