using PrireRa.IndustryToolDesktop.Helpers;
using Xunit;

namespace DorreVia.Tests.MapLogs
{
    /// <summary>
    /// The flight screen names the place under a drone through AMapLocationHelper (AMap reverse geocoding over
    /// HTTP), here against the stand-in AMap service on 127.0.0.1.
    /// </summary>
    public class MapSearchTests
    {
        [Fact]
        public void PlaceNameOfAPositionComesFromTheGeocodingService()
        {
            using (var server = new AMapServer.Server().Start())
            {
                AMapLocationHelper.RestApiUrl = "http://127.0.0.1:" + server.Port;

                Assert.Equal("陕西省西安市雁塔区大雁塔", AMapLocationHelper.GetLocationName(34.2190, 108.9650, 30000));
            }
        }
    }
}
