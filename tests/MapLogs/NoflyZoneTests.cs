using System.Collections.Generic;
using System.Threading.Tasks;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.ViewModel;
using Xunit;

namespace DorreVia.Tests.MapLogs
{
    /// <summary>
    /// The map screens load the no-fly zones from Data/Geojson/NoflyZones.geojson (MapAndCopterRefViewModelBase2).
    /// </summary>
    public class NoflyZoneTests
    {
        // the zones the map screens read (protected to them)
        private abstract class MapScreen : MapAndCopterRefViewModelBase2
        {
            public static List<NoflyZone> Zones => AllNoflyZones;
            public static float MaxRadius => MaxNoflyZoneRadius;
        }

        [Fact]
        public async Task NoflyZonesLoadFromTheShippedGeojson()
        {
            await MapAndCopterRefViewModelBase2.LoadNoflyZones();

            Assert.Equal(3, MapScreen.Zones.Count);
            var first = MapScreen.Zones[0];
            Assert.Equal((39.9054, 116.3976, 5000f, false), (first.Lat, first.Lng, first.Radius, first.IsAllow));
            Assert.Equal(8000f, MapScreen.MaxRadius);
        }
    }
}
