using System;
using GMap.NET.Extends;
using Xunit;

namespace DorreVia.Tests.Libs
{
    public class MapOffsetTests
    {
        [Fact]
        public void ShippedZeroGridConvertsBothWaysAsIdentity()
        {
            var resolver = ChinaMapOffsetResolver.Instance;

            // inside the shipped grid (116-117 E, 39-40 N): goes through the grid reader and the zoom-18 pixel math
            var china = resolver.StandardToChinaMap(39.5123, 116.4567);
            var standard = resolver.ChinaMapToStandard(china.Latitude, china.Longitude);
            Assert.InRange(Math.Abs(china.Latitude - 39.5123), 0, 1e-5);
            Assert.InRange(Math.Abs(china.Longitude - 116.4567), 0, 1e-5);
            Assert.InRange(Math.Abs(standard.Latitude - 39.5123), 0, 2e-5);
            Assert.InRange(Math.Abs(standard.Longitude - 116.4567), 0, 2e-5);

            // outside the grid the point is handed back unchanged
            var outside = resolver.StandardToChinaMap(48.2, 11.6);
            Assert.Equal(48.2, outside.Latitude);
            Assert.Equal(11.6, outside.Longitude);
        }
    }
}
