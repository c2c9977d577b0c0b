using GMap.NET.Extends;
using Xunit;

namespace DorreVia.Tests.Libs
{
    public class MapOffsetTests
    {
        [Fact]
        public void ConvertsWgs84ToGcj02AndBack()
        {
            var resolver = ChinaMapOffsetResolver.Instance;

            // Beijing, inside the shipped grids (116-117 E, 39-40 N); the published WGS-84 -> GCJ-02 value is 39.90140, 116.40624
            var china = resolver.StandardToChinaMap(39.9, 116.4);
            Assert.InRange(china.Latitude, 39.90135, 39.90145);
            Assert.InRange(china.Longitude, 116.40619, 116.40629);
            var standard = resolver.ChinaMapToStandard(china.Latitude, china.Longitude);
            Assert.InRange(standard.Latitude, 39.89997, 39.90003);
            Assert.InRange(standard.Longitude, 116.39996, 116.40004);

            // outside the grids the point is handed back unchanged
            var outside = resolver.StandardToChinaMap(48.2, 11.6);
            Assert.Equal(48.2, outside.Latitude);
            Assert.Equal(11.6, outside.Longitude);
        }
    }
}
