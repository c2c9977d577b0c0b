/*
 * Lets ILocation2D and ILocation values call the GeographyUtils calculations directly, unpacking
 * latitude, longitude and altitude and forwarding them. Bearings come back in radians, and offsets
 * keep or drop altitude depending on the overload. IsNullOrEmpty treats an all-zero point the same
 * as a missing one.
 */
using System.Runtime.CompilerServices;

namespace PrireRa.Geography
{
    public static class LocationExtensions
    {
        /// <summary>
        /// 计算当前点与目标点之间的无人机机头应当的朝向
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double CalcDirection2D(this ILocation2D l1, ILocation2D l2)
        {
            // The result is in radians clockwise from north, not degrees.
            return GeographyUtils.CalcDirection2D(l1.Latitude, l1.Longitude, l2.Latitude, l2.Longitude);
        }


        /// <summary>
        /// 计算当前点与目标点之间的无人机机头应当的朝向
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double CalcDirection2D(this ILocation2D l1, double lat2, double lng2)
        {
            return GeographyUtils.CalcDirection2D(l1.Latitude, l1.Longitude, lat2, lng2);
        }

        /// <summary>
        /// The ILocation overloads include altitude in the distance; the 2D overloads below ignore
        /// it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double CalcDistance(this ILocation l1, ILocation l2)
        {
            return GeographyUtils.CalcDistance(l1, l2);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double CalcDistance(this ILocation l1, double lat2, double lng2,double alt2)
        {
            return GeographyUtils.CalcDistance(l1.Latitude, l1.Longitude, l1.Altitude, lat2, lng2,alt2);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double CalcDistance2D(this ILocation2D l1, ILocation2D l2)
        {
            return GeographyUtils.CalcDistance2D(l1, l2);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double CalcDistance2D(this ILocation2D l1, double lat2, double lng2)
        {
            return GeographyUtils.CalcDistance2D(l1.Latitude, l1.Longitude, lat2, lng2);
        }

        /// <summary>
        /// For an ILocation2D the returned point gets 0 as its third EHLocation argument.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ILocation2D CalcLatLngSomeMetersAway2D(this ILocation2D loc1, double directionDegrees, double distance)
        {
            return GeographyUtils.CalcLatLngSomeMetersAway2D(loc1, directionDegrees, distance);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ILocation CalcLatLngSomeMetersAway2D(this ILocation loc1, double directionDegrees, double distance)
        {
            // The ILocation overload copies the source altitude into the new EHLocation, so a
            // horizontal move keeps the height.
            var d = GeographyUtils.CalcLatLngSomeMetersAway2D(loc1.Latitude, loc1.Longitude, directionDegrees, distance);
            return new EHLocation(d.Item1, d.Item2, loc1.Altitude);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsNullOrEmpty(this ILocation loc)
        {
            // Null, or latitude, longitude and altitude all exactly zero, counts as empty, so a
            // real point at (0, 0) with zero altitude cannot be told apart from no point.
            return loc == null || (loc.Latitude == 0.0 && loc.Longitude == 0.0 && loc.Altitude == 0.0f);
        }
    }

}
