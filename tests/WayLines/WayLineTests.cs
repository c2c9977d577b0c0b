using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PrireRa.CommercialServices.Models;
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Actions;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Models;
using Xunit;

namespace DorreVia.Tests.WayLines
{
    public class WayLineTests
    {
        private static WayLine MakeWayLine()
        {
            var wayLine = new WayLine { Name = "t" };
            wayLine.SubItems.Add(new MissionEx { ActionType = FlightActionType.TakeOff, Altitude = 30 });
            wayLine.SubItems.Add(new MissionEx { ActionType = FlightActionType.GoTo, Name = "A", Latitude = 30.001, Longitude = 114.002, Altitude = 40 });
            wayLine.SubItems.Add(new MissionEx { ActionType = FlightActionType.TakePhoto });
            wayLine.SubItems.Add(new MissionEx { ActionType = FlightActionType.GoTo, Name = "B", Latitude = 30.003, Longitude = 114.001, Altitude = 50 });
            wayLine.SubItems.Add(new MissionEx { ActionType = FlightActionType.Return });
            return wayLine;
        }

        [Fact]
        public void Way_line_converts_to_the_copters_mission_list_and_back_from_its_flight_plan()
        {
            var wayLine = MakeWayLine();

            var list = new List<IMission>();
            wayLine.ConverterToMissionForWritingIntoCopter(ref list);
            Assert.Equal(new[] { FlightCommand.Waypoint, FlightCommand.TakeOff, FlightCommand.Waypoint, FlightCommand.MAV_CMD_DO_TAKE_PICTURE, FlightCommand.Waypoint, FlightCommand.ReturnToLaunch },
                list.Select(m => m.Command).ToArray());
            Assert.Equal(114.001, list[4].Longitude);

            wayLine.RefreshInnerFlightPlan();
            // back, as the database's way-line list loads a stored plan (the language manager names its items)
            Desktop.StartChainTests.StartLanguageManager();
            var stored = new FlightPlan { FlightActionsStorage = wayLine.EFEntity.FlightActionsStorage };
            var loaded = new WayLine(stored) { EFEntity = stored };
            loaded.RefreshMissionsByEfEty();
            var back = loaded.SubItems.Cast<MissionEx>().ToList();
            Assert.Equal(new[] { FlightActionType.TakeOff, FlightActionType.GoTo, FlightActionType.TakePhoto, FlightActionType.GoTo, FlightActionType.Return }, back.Select(m => m.ActionType).ToArray());
            Assert.Equal(new[] { typeof(TakeOffAction), typeof(GoToAction), typeof(TakePhotoAction), typeof(GoToAction), typeof(ReturnAction) }, back.Select(m => m.Action.GetType()).ToArray());
            Assert.Equal(30.003, back[3].Latitude);
            Assert.Equal(50f, back[3].Altitude);
            Assert.Equal(FlightCommand.ReturnToLaunch, back[4].Command);
            // take-off at the first point, return from the last
            Assert.Equal((30.001, 30.003), (back[0].Latitude, back[4].Latitude));
        }

        [Fact]
        public void Way_line_exports_to_ehwl_and_imports_back()
        {
            var wayLine = MakeWayLine();
            wayLine.RefreshInnerFlightPlan();
            wayLine.EFEntity.Name = "survey 1";
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + WayLineHelper.WAYLINE_FILE_EXT);
            try
            {
                Assert.True(wayLine.ExportWaylineAsFile(file));
                Assert.True(WayLineHelper.ImportWaylineFromFile(file, out var plan));

                Assert.Equal("survey 1", plan.Name);
                Assert.Equal(wayLine.EFEntity.FlightActionsStorage, plan.FlightActionsStorage);
                Assert.Equal(5, plan.FlightActions.Count);
            }
            finally
            {
                File.Delete(file);
            }
            Assert.False(WayLineHelper.ImportWaylineFromFile(file, out var none));
            Assert.Null(none);
        }

        [Fact]
        public void Time_estimates_follow_trapezoid_and_triangle_profiles()
        {
            // climb 100 m at 2.5 m/s, 1 m/s²: 2.5 s accelerating over 3.125 m, the rest at full speed
            Assert.Equal(2.5 + (100 - 3.125) / 2.5, WayLineHelper.CalVercitalTimespan(0, 100, 2.5, 1.5, 1), 6);
            // descend 30 m at 1.5 m/s
            Assert.Equal(20, WayLineHelper.CalVercitalTimespan(40, 10, 2.5, 1.5, 1), 6);
            // 1000 m at 10 m/s, 1 m/s² (trapezoid, +5 % margin); 50 m never reaches full speed (triangle)
            Assert.Equal((20 + 900 / 10.0) * 1.05, WayLineHelper.CalHorizontalTimespan(1000, 10, 1), 6);
            Assert.Equal(2 * Math.Sqrt(50) * 1.05, WayLineHelper.CalHorizontalTimespan(50, 10, 1), 6);
        }

        [Fact]
        public void Circle_angle_points_lie_on_the_circle_at_their_bearing()
        {
            // CircleAngleMissionExCollection places its start/end points with CalCirclePoint (angle from north, clockwise)
            var center = new GMap.NET.PointLatLng(30, 114);
            var north = WayLineHelper.CalCirclePoint(center, 0.001, 0);
            var east = WayLineHelper.CalCirclePoint(center, 0.001, 90);
            Assert.Equal(30.001, north.Lat, 9);
            Assert.Equal(114, north.Lng, 9);
            Assert.Equal(30, east.Lat, 9);
            Assert.Equal(114.001, east.Lng, 9);
        }
    }
}
