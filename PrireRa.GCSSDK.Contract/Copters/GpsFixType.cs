/*
 * GPS fix quality as bytes 0 to 6, from NoGPS up to DgpsFix2.
 */
namespace PrireRa.Copters
{
    using System.Runtime.Versioning;



    public enum GpsFixType : byte
    {
        NoGPS,
        NoFix,
        Fix2D,
        Fix3D,
        DgpsFloat,
        DgpsFix,
        DgpsFix2
    }
}
