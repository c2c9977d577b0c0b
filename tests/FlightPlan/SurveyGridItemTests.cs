using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GMap.NET;
using PrireRa.CommercialServices.Models;
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.ViewModel;
using Xunit;
using static DorreVia.Tests.FlightControl.FlightControlViewModelTests;

namespace DorreVia.Tests.FlightPlanTab
{
    /// <summary>
    /// The survey grid the flight-plan tab inserts (FlightPlanViewModel2.OnInsertSurveyCommand): a SurveyGridMissionExCollection
    /// over an area, added to the selected way-line and written as the copter's list.
    /// </summary>
    public class SurveyGridItemTests
    {
        private const double Lat0 = 22.54, Lng0 = 114.05;   // outside the map's offset grids: map and copter coordinates agree
        private static readonly double MLat = 6378137.0 * Math.PI / 180, MLng = MLat * Math.Cos(Lat0 * Math.PI / 180);

        private static PointLatLng At(double east, double north) => new PointLatLng { Lat = Lat0 + north / MLat, Lng = Lng0 + east / MLng };

        [Fact]
        public void Survey_grid_item_covers_the_area_with_lanes_at_its_spacing_written_to_the_copter()
        {
            // a 200 m square (metres east and north of its south-west corner), lanes from that corner
            var wayLine = new WayLine();
            var survey = new SurveyGridMissionExCollection(new[] { At(0, 0), At(200, 0), At(200, 200), At(0, 200) }, 50f, true, 25, 40, 0, SurveyHelper.StartPosition.左下角);
            wayLine.SubItems.Add(survey);

            var list = new List<IMission>();
            wayLine.ConverterToMissionForWritingIntoCopter(ref list);
            var points = list.Where(m => m.Command == FlightCommand.Waypoint && m.Latitude != 0)
                .Select(m => (East: Math.Round((m.Longitude - Lng0) * MLng, 3), North: Math.Round((m.Latitude - Lat0) * MLat, 3), m.Altitude)).ToList();
            Assert.True(points.Count >= 10, points.Count.ToString());
            Assert.All(points, p => Assert.True(p.East >= 0 && p.East <= 200 && p.North >= 0 && p.North <= 200 && p.Altitude == 50, p.ToString()));
            // lanes fly from edge to edge, every other one back west
            for (int i = 0; i + 3 < points.Count; i += 2)
                Assert.Equal(i % 4 == 0 ? (0.0, 200.0) : (200.0, 0.0), (points[i].East, points[i + 1].East));
            // and lie the item's spacing apart (the lanes slightly turned: a little more along the west edge)
            var west = points.Where(p => p.East == 0).Select(p => p.North).OrderBy(n => n).ToList();
            Assert.All(west.Skip(1).Zip(west, (n, before) => n - before), d => Assert.InRange(d, survey.Spacing, survey.Spacing + 0.1));
        }

        [Fact]
        public void Item_whose_action_is_changed_to_survey_grid_becomes_a_survey_grid_in_its_place()
        {
            // the tab's view model with its UI context, the selected way-line, and its items hooked to the handler as
            // AddMissionExToWayline hooks them
            var wayLine = new WayLine();
            wayLine.SubItems.Add(new MissionEx { ActionType = FlightActionType.TakeOff, Altitude = 30 });
            var item = new MissionEx { ActionType = FlightActionType.GoTo, Latitude = Lat0, Longitude = Lng0, Altitude = 40 };
            wayLine.SubItems.Add(item);
            var vm = FlightPlanCommandTests.ViewModel(wayLine);
            var ui = UiContext.Shared;
            typeof(MapAndCopterRefViewModelBase2).GetField("_uiContext", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(vm, ui);
            vm.MapView.Position = At(0, 0);
            item.PropertyChanged += (System.ComponentModel.PropertyChangedEventHandler)Delegate.CreateDelegate(typeof(System.ComponentModel.PropertyChangedEventHandler), vm, "MissionEx_PropertyChanged");

            item.ActionType = FlightActionType.SurveyGrid;   // the action chosen in the item's combo box

            // the item's change reaches the handler through the UI context the copter layer first met (posted, in a full run)
            FlightControl.ConnectionTests.WaitFor(() => !(wayLine.SubItems[1] is MissionEx), "the item replaced");
            var survey = Assert.IsType<SurveyGridMissionExCollection>(wayLine.SubItems[1]);
            Assert.Same(survey, vm.SelectedMissionEx);
            ui.AssertNoneFailed();
        }
    }
}
