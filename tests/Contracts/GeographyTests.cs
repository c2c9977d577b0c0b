using System;
using PrireRa.Geography;
using Xunit;

namespace DorreVia.Tests.Contracts
{
    public class GeographyTests
    {
        [Fact]
        public void OffsetPointLiesAtGivenDistanceAndBearing()
        {
            ILocation home = new EHLocation(31.2304, 121.4737, 50f);
            var north = home.CalcLatLngSomeMetersAway2D(0, 100);
            var east = home.CalcLatLngSomeMetersAway2D(90, 100);

            Assert.Equal(50f, north.Altitude);
            Assert.Equal(100, home.CalcDistance(north), 0);
            Assert.Equal(100, home.CalcDistance2D(east), 0);
            Assert.Equal(0, home.CalcDirection2D(north), 3);
            Assert.Equal(Math.PI / 2, home.CalcDirection2D(east), 3);
            Assert.Equal(3 * Math.PI / 2, east.CalcDirection2D(home), 3);
        }

        [Fact]
        public void CrossingHoldsOnlyWhenSegmentsIntersect()
        {
            var a1 = new EHLocation(30.0, 120.0, 0);
            var a2 = new EHLocation(30.01, 120.01, 0);
            Assert.True(GeographyUtils.CheckCrossing2D(a1, a2, new EHLocation(30.0, 120.01, 0), new EHLocation(30.01, 120.0, 0)));
            Assert.False(GeographyUtils.CheckCrossing2D(a1, a2, new EHLocation(30.02, 120.01, 0), new EHLocation(30.03, 120.0, 0)));
        }
    }
}
