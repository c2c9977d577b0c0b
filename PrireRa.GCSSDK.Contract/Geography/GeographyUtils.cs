/*
 * Converts between geographic coordinates in degrees and distances, bearings and offsets in meters
 * and radians, and tests whether two segments cross. Distance uses the Haversine formula on a
 * sphere of radius 6371000 m and adds the altitude difference as a right-angle leg. Bearings and
 * offsets instead use a flat local approximation built on METERS_TO_LAT_SPAN and
 * CalcMetersToLngSpan. CalcDirection2D returns radians clockwise from north, but
 * CalcLatLngSomeMetersAway2D takes degrees, so callers must convert with DegToRad or RadToDeg
 * between them. The class holds no state, and latitudes and longitudes are neither validated nor
 * wrapped.
 */
using System;
using System.Runtime.CompilerServices;
namespace PrireRa.Geography
{
    public static class GeographyUtils
    {
        /// <summary>
        /// Degrees of latitude per meter, equal to 180/(π·6371000), so about 111195 m make one
        /// degree; this matches the radius used in CalcDistance.
        /// </summary>
        public const double METERS_TO_LAT_SPAN = 0.000008993216059187306;

        /// <summary>
        /// Bearing from point 1 to point 2 in radians, clockwise from north, normalized to be
        /// non-negative. Both deltas are turned into meters so that Atan2 sees a true east-to-north
        /// ratio. Example: a target due west gives Atan2(negative, 0) = -π/2, which is normalized
        /// to 3π/2; identical points give 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double CalcDirection2D(double lat1, double lng1, double lat2, double lng2)
        {
            double dlng = lng2 - lng1;
            double dy = lat2 - lat1;

            const double METER_TO_LAT_SPAN = METERS_TO_LAT_SPAN;

            // East offset in meters: dividing by the degrees-per-meter of longitude at lat1 undoes
            // the narrowing of longitude toward the poles.
            double k = dlng / CalcMetersToLngSpan(lat1);
            double m = dy / METER_TO_LAT_SPAN;

            // Atan2 takes the east part first, so 0 points north and values grow clockwise.
            return NormalizeDirectionRad(Math.Atan2(k, m));
        }

        /// <summary>
        /// 计算两个坐标点之间的距离（单位：米）
        /// </summary>
        /// <param name="l1">第一个坐标点</param>
        /// <param name="l2">第二个坐标点</param>
        /// <returns>距离（单位：米）</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double CalcDistance(ILocation l1, ILocation l2)
        {
            return CalcDistance(l1.Latitude, l1.Longitude, l1.Altitude, l2.Latitude, l2.Longitude, l2.Altitude);
        }

        /// <summary>
        /// 计算两个坐标点之间的距离（单位：米）
        /// </summary>
        /// <param name="lat1">第一个坐标点的纬度</param>
        /// <param name="lng1">第一个坐标点的经度</param>
        /// <param name="alt1">第一个坐标点的高度</param>
        /// <param name="lat2">第二个坐标点的纬度</param>
        /// <param name="lng2">第二个坐标点的经度</param>
        /// <param name="alt2">第二个坐标点的高度</param>
        /// <returns>距离（单位：米）</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double CalcDistance(double lat1, double lng1, double alt1, double lat2, double lng2, double alt2)
        {
            double er = 6371000; // 地球平均半径，单位：米
            double radLat1 = lat1 * Math.PI / 180.0; // 将纬度转换为弧度
            double radLat2 = lat2 * Math.PI / 180.0; // 将纬度转换为弧度
            double deltaLat = (lat2 - lat1) * Math.PI / 180.0; // 纬度差值转换为弧度
            double deltaLng = (lng2 - lng1) * Math.PI / 180.0; // 经度差值转换为弧度

            // Haversine公式计算地表两点直线距离
            double a = Math.Sin(deltaLat / 2) * Math.Sin(deltaLat / 2) +
                       Math.Cos(radLat1) * Math.Cos(radLat2) *
                       Math.Sin(deltaLng / 2) * Math.Sin(deltaLng / 2);
            // Example: two points one degree of latitude apart on the same meridian give c =
            // π/180, so distance is about 111195 m.
            double c = 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
            double distance = er * c;

            // 考虑高度差
            return Math.Sqrt(Math.Pow(alt2 - alt1, 2) + Math.Pow(distance, 2));
        }

        /// <summary>
        /// 计算两个坐标点之间的距离（单位：米）
        /// </summary>
        /// <param name="l1">第一个坐标点</param>
        /// <param name="l2">第二个坐标点</param>
        /// <returns>距离（单位：米）</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double CalcDistance2D(ILocation2D l1, ILocation2D l2)
        {
            return CalcDistance2D(l1.Latitude, l1.Longitude, l2.Latitude, l2.Longitude);
        }


        /// <summary>
        /// 计算两个坐标点之间的2D距离（单位：米）
        /// </summary>
        /// <param name="lat1">第一个坐标点的纬度</param>
        /// <param name="lng1">第一个坐标点的经度</param>
        /// <param name="lat2">第二个坐标点的纬度</param>
        /// <param name="lng2">第二个坐标点的经度</param>
        /// <returns>距离（单位：米）</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double CalcDistance2D(double lat1, double lng1, double lat2, double lng2)
        {
            // With both altitudes zero the altitude leg vanishes, which leaves the plain Haversine
            // ground distance.
            return CalcDistance(lat1, lng1, 0f, lat2, lng2, 0f);
        }

        /// <summary>
        /// Moves a point by distance meters along a bearing given in degrees clockwise from north;
        /// cos supplies the north part and sin the east part. Item1 is the new latitude and Item2
        /// the new longitude. Example: 100 m at 90° from latitude 60 adds about 100·0.000008993/0.5
        /// ≈ 0.0018 degrees of longitude.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Tuple<double, double> CalcLatLngSomeMetersAway2D(double lat1, double lng1, double directionDegrees, double distance)
        {
            double dirRad = DegToRad(directionDegrees);
            return Tuple.Create(
                lat1 + distance * Math.Cos(dirRad) * METERS_TO_LAT_SPAN,
                lng1 + distance * Math.Sin(dirRad) * CalcMetersToLngSpan(lat1)
                );
        }

        /// <summary>
        /// Same offset as the tuple overload, returned as an EHLocation with 0 as its third
        /// argument; the ILocation extension overload passes the source altitude there instead.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ILocation2D CalcLatLngSomeMetersAway2D(ILocation2D loc1, double directionDegrees, double distance)
        {
            double dirRad = DegToRad(directionDegrees);
            return new EHLocation(
                loc1.Latitude + distance * Math.Cos(dirRad) * METERS_TO_LAT_SPAN,
                loc1.Longitude + distance * Math.Sin(dirRad) * CalcMetersToLngSpan(loc1.Latitude),
                0.0f
                );
        }

        /// <summary>
        /// Degrees of longitude per meter at the given latitude; the constant is π/180. At 60° the
        /// cosine is 0.5, so one meter spans twice as many longitude degrees as latitude degrees,
        /// and the value grows without bound near ±90°.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double CalcMetersToLngSpan(double latitude)
        {
            return GeographyUtils.METERS_TO_LAT_SPAN / Math.Cos(latitude * 0.01745329251994329500);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CheckCrossing2D(ILocation2D l1, ILocation2D l2, ILocation2D l3, ILocation2D l4)
        {
            return CheckCrossing2D(l1.Latitude, l1.Longitude, l2.Latitude, l2.Longitude, l3.Latitude, l3.Longitude, l4.Latitude, l4.Longitude);
        }

        /// <summary>
        /// True when segment A (A1 to A2) properly crosses segment B, treating latitude and
        /// longitude as plane coordinates. Each side value is a cross product whose sign tells
        /// which side of the other segment's line an endpoint lies on.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CheckCrossing2D(double latA1, double lngA1, double latA2, double lngA2, double latB1, double lngB1, double latB2, double lngB2)
        {
            double sideA1 = (lngB2 - lngB1) * (latA1 - latB1) - (latB2 - latB1) * (lngA1 - lngB1);
            double sideA2 = (lngB2 - lngB1) * (latA2 - latB1) - (latB2 - latB1) * (lngA2 - lngB1);

            double sideB1 = (lngA2 - lngA1) * (latB1 - latA1) - (latA2 - latA1) * (lngB1 - lngA1);
            double sideB2 = (lngA2 - lngA1) * (latB2 - latA1) - (latA2 - latA1) * (lngB2 - lngA1);

            // The endpoints of each segment must fall on opposite sides of the other segment. Zero
            // counts with the negative side, so fully collinear segments return false. A touching
            // endpoint counts as a crossing only when its partner endpoint is positive. Example: A
            // (0,0)-(1,1) and B (0,1)-(1,0) give sides 1 and -1 for both, so true.
            return ((sideA1 > 0.0) != (sideA2 > 0.0)) && ((sideB1 > 0.0) != (sideB2 > 0.0));
        }

        /// <summary>
        /// Degrees to radians by multiplying by π/180; the float and short overloads widen to
        /// double first.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double DegToRad(this float value)
        {
            return value * 0.01745329251994329500;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double DegToRad(this double value)
        {
            return value * 0.01745329251994329500;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double DegToRad(this short value)
        {
            return value * 0.01745329251994329500;
        }

        /// <summary>
        /// Reduces degrees modulo 360 and shifts negatives up by one turn, because C# % keeps the
        /// dividend's sign. Example: -90 stays -90 after %, then becomes 270; 720 becomes 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static float NormalizeDirection(this float value)
        {
            value %= 360f;
            if (value < 0f)
            {
                value += 360f;
            }
            return value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double NormalizeDirection(this double value)
        {
            value %= 360.0;
            if (value < 0.0)
            {
                value += 360.0;
            }
            return value;
        }

        /// <summary>
        /// The same wrapping in radians, modulo 2π; CalcDirection2D uses it to turn the negative
        /// half of Atan2's output into bearings past π.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double NormalizeDirectionRad(this double value)
        {
            value %= 2 * Math.PI;
            if (value < 0.0)
            {
                value += 2 * Math.PI;
            }
            return value;
        }

        /// <summary>
        /// Radians to degrees by dividing by π/180, so π gives 180.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double RadToDeg(this float value)
        {
            return value / 0.01745329251994329500;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double RadToDeg(this double value)
        {
            return value / 0.01745329251994329500;
        }
    }
}
