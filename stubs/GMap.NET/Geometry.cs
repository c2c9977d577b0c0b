// Stand-in for GMap.NET's geometry types (PointLatLng, SizeLatLng, RectLatLng, GPoint, GSize), which no
// registry here serves: only the members DorreVia calls, written from its callers, with their plain arithmetic.
using System.Globalization;

namespace GMap.NET
{
    /// <summary>A geographic point in degrees.</summary>
    public struct PointLatLng
    {
        public static readonly PointLatLng Empty = new PointLatLng();

        public PointLatLng(double lat, double lng)
        {
            Lat = lat;
            Lng = lng;
        }

        public double Lat { get; set; }
        public double Lng { get; set; }

        public static bool operator ==(PointLatLng a, PointLatLng b) => a.Lat == b.Lat && a.Lng == b.Lng;

        public static bool operator !=(PointLatLng a, PointLatLng b) => !(a == b);

        public override bool Equals(object obj) => obj is PointLatLng p && p == this;

        public override int GetHashCode() => Lat.GetHashCode() ^ Lng.GetHashCode();

        public override string ToString() => string.Format(CultureInfo.CurrentCulture, "{{Lat={0}, Lng={1}}}", Lat, Lng);
    }

    /// <summary>A size in degrees: latitude span and longitude span.</summary>
    public struct SizeLatLng
    {
        public SizeLatLng(double heightLat, double widthLng)
        {
            HeightLat = heightLat;
            WidthLng = widthLng;
        }

        public double HeightLat { get; set; }
        public double WidthLng { get; set; }
    }

    /// <summary>A geographic rectangle given by its top-left (north-west) corner and its size in degrees.</summary>
    public struct RectLatLng
    {
        public static readonly RectLatLng Empty = new RectLatLng();

        public RectLatLng(double lat, double lng, double widthLng, double heightLat)
        {
            Lat = lat;
            Lng = lng;
            WidthLng = widthLng;
            HeightLat = heightLat;
        }

        public double Lat { get; set; }
        public double Lng { get; set; }
        public double WidthLng { get; set; }
        public double HeightLat { get; set; }

        /// <summary>Widens the rectangle by the size on every side.</summary>
        public void Inflate(SizeLatLng size)
        {
            Lat += size.HeightLat;
            Lng -= size.WidthLng;
            WidthLng += 2 * size.WidthLng;
            HeightLat += 2 * size.HeightLat;
        }

        public bool Contains(double lat, double lng) => Lng <= lng && lng < Lng + WidthLng && Lat - HeightLat < lat && lat <= Lat;
    }

    /// <summary>A point in whole pixels or tiles.</summary>
    public struct GPoint
    {
        public GPoint(long x, long y)
        {
            X = x;
            Y = y;
        }

        public long X { get; set; }
        public long Y { get; set; }
    }

    /// <summary>A size in whole pixels or tiles.</summary>
    public struct GSize
    {
        public GSize(long width, long height)
        {
            Width = width;
            Height = height;
        }

        public long Width { get; set; }
        public long Height { get; set; }
    }
}
