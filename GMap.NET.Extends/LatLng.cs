/*
 * Holds a latitude and longitude in degrees as returned by the resolver; the constructor takes
 * latitude first, unlike ChinaOffsetMap's longitude-first arrays.
 */
using System.Runtime.CompilerServices;

namespace GMap.NET.Extends
{
    public struct LatLng
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public LatLng(double latitude, double longitude) : this()
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        public double Longitude { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
    }
}
