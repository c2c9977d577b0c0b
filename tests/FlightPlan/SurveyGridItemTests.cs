using System.Collections.Generic;
using System.Linq;
using GMap.NET;
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Models;
using Xunit;

namespace DorreVia.Tests.FlightPlanTab
{
    /// <summary>
    /// The survey grid the flight-plan tab inserts (FlightPlanViewModel2.OnInsertSurveyCommand): a SurveyGridMissionExCollection
    /// over four corners around the map centre, 50 m lanes at 20°, added to the selected way-line and written as the copter's list.
    /// </summary>
    public class SurveyGridItemTests
    {
        [Fact]
        public void Survey_grid_item_fills_the_area_with_way_points_written_to_the_copter()
        {
            double lat = 22.54, lng = 114.05;
            var points = new List<PointLatLng>
            {
                new PointLatLng { Lat = lat - 0.0008249999955296516, Lng = lng - 0.0008249999955296516 },
                new PointLatLng { Lat = lat - 0.0005499999970197678, Lng = lng + 0.0005499999970197678 },
                new PointLatLng { Lat = lat + 0.0005499999970197678, Lng = lng + 0.0005499999970197678 },
                new PointLatLng { Lat = lat + 0.0005499999970197678, Lng = lng - 0.0005499999970197678 },
            };
            var wayLine = new WayLine();
            var survey = new SurveyGridMissionExCollection(points, 50f, true, angle: 20f);
            wayLine.SubItems.Add(survey);

            Assert.True(survey.Count >= 4);
            var list = new List<IMission>();
            wayLine.ConverterToMissionForWritingIntoCopter(ref list);
            var waypoints = list.Where(m => m.Command == FlightCommand.Waypoint && m.Latitude != 0).ToList();
            Assert.True(waypoints.Count >= 4);
            // inside the corners' box (the map's GCJ-02 corners against WGS-84 way-points: within a few hundred metres)
            Assert.All(waypoints, m => Assert.InRange(m.Latitude, lat - 0.004, lat + 0.004));
            Assert.All(waypoints, m => Assert.InRange(m.Longitude, lng - 0.006, lng + 0.006));
            Assert.All(waypoints, m => Assert.Equal(50f, m.Altitude));
        }
    }
}
