using System;
using System.Collections.Generic;
using System.Linq;
using MissionPlanner.Utilities;
using PrireRa.IndustryToolDesktop.Helpers;
using Xunit;

namespace DorreVia.Tests.WayLines
{
    public class SurveyGridTests
    {
        private const double Lat0 = 30, Lng0 = 114;
        private static readonly double MLat = 6378137.0 * Math.PI / 180, MLng = MLat * Math.Cos(Lat0 * Math.PI / 180);

        private static PointLatLngAlt At(double east, double north) => new PointLatLngAlt { Lat = Lat0 + north / MLat, Lng = Lng0 + east / MLng };
        private static double East(PointLatLngAlt p) => (p.Lng - Lng0) * MLng;
        private static double North(PointLatLngAlt p) => (p.Lat - Lat0) * MLat;

        [Fact]
        public void Grid_over_triangle_keeps_spacing_clips_lanes_and_spaces_photos()
        {
            // triangle: x >= 0, y >= 0, x + y <= 200 (metres east/north)
            var polygon = new List<PointLatLngAlt> { At(0, 0), At(200, 0), At(0, 200) };

            SurveyHelper.CreateSurveyGrid(polygon, 50, 25, 40, 0, 0, 0, SurveyHelper.StartPosition.左下角, 0, 0, out var grid);

            var starts = grid.Where(p => p.Tag == SurveyHelper.StateTakePhotoPoint).ToList();
            var ends = grid.Where(p => p.Tag == SurveyHelper.StateNoTakePhotoPoint).ToList();
            // lanes run east-west at y = 20, 60, 100, 140, 180 (spacing 40), from the south-west corner
            Assert.Equal(new[] { 20.0, 60, 100, 140, 180 }, starts.Select(p => Math.Round(North(p), 3)));
            Assert.Equal(0, East(starts[0]), 3);
            for (int i = 0; i < starts.Count; i++)
            {
                double y = Math.Round(North(starts[i]), 3);
                var lane = new[] { East(starts[i]), East(ends[i]) };
                // clipped to the hypotenuse; boustrophedon: odd lanes fly west
                Assert.Equal(i % 2 == 0 ? new[] { 0, 200 - y } : new[] { 200 - y, 0 }, lane.Select(x => Math.Round(x, 3)));
            }
            var photos = grid.SkipWhile(p => p.Tag != SurveyHelper.StateDoWorkPoint).TakeWhile(p => p.Tag == SurveyHelper.StateDoWorkPoint).ToList();
            Assert.Equal(new[] { 0.0, 25, 50, 75, 100, 125, 150, 175 }, photos.Select(p => Math.Round(East(p), 3)));
            Assert.All(grid, p => Assert.Equal(50, p.Alt));
        }

        [Fact]
        public void Grid_at_an_angle_runs_lanes_along_that_heading_with_overshoots()
        {
            // 300 m square; angle -90 => lanes run north (heading 0), spaced along east
            var polygon = new List<PointLatLngAlt> { At(0, 0), At(300, 0), At(300, 300), At(0, 300) };

            SurveyHelper.CreateSurveyGrid(polygon, 30, 0, 100, -90, 10, 20, SurveyHelper.StartPosition.TopRight, 0, 5, out var grid);

            Assert.Equal(new[] { 250.0, 150, 50 }, grid.Where(p => p.Tag == SurveyHelper.StateTakePhotoPoint).Select(p => Math.Round(East(p), 3)));
            // first lane from the top-right corner flies south: lead-in and overshoots beyond the edges
            Assert.Equal(new[] { 315.0, 310, 300, 0, -20 }, grid.Take(5).Select(p => Math.Round(North(p), 3)));
            Assert.Equal(SurveyHelper.StateFlyMissionPoint, grid[0].Tag);
            Assert.DoesNotContain(grid, p => p.Tag == SurveyHelper.StateDoWorkPoint);
        }

        [Fact]
        public void Lanes_crossing_a_notch_fly_each_inside_part_and_stop_photos_over_the_gap()
        {
            // U shape 300 x 200 m with a 100 m wide notch from the north down to y = 100
            var polygon = new List<PointLatLngAlt> { At(0, 0), At(300, 0), At(300, 200), At(200, 200), At(200, 100), At(100, 100), At(100, 200), At(0, 200) };

            SurveyHelper.CreateSurveyGrid(polygon, 50, 0, 100, 0, 0, 0, SurveyHelper.StartPosition.左下角, 0, 0, out var grid);

            var photoRuns = grid.Where(p => p.Tag == SurveyHelper.StateTakePhotoPoint || p.Tag == SurveyHelper.StateNoTakePhotoPoint)
                .Select(p => Math.Round(East(p), 3)).ToArray();
            // y = 50 east over the whole base, y = 150 west over the two arms
            Assert.Equal(new[] { 0.0, 300, 300, 200, 100, 0 }, photoRuns);
        }
    }
}
