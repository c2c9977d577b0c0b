// Stand-in for GMap.NET.Core's map engine (GMaps, projection, providers, PureImage, Singleton), which no
// registry here serves: only the members DorreVia calls, written from its callers. There is no tile or geocoding
// server behind it: tiles come only from the in-memory cache, and geocoding finds nothing.
using System;
using System.Collections.Generic;
using System.IO;
using GMap.NET.MapProviders;

namespace GMap.NET
{
    public enum AccessMode { ServerAndCache, CacheOnly }

    public enum MouseWheelZoomType { MousePositionWithoutCenter }

    public enum LanguageType { English, ChineseSimplified }

    public enum GeoCoderStatusCode { G_GEO_SUCCESS, G_GEO_UNKNOWN_ADDRESS }

    public struct Placemark
    {
        public string Address { get; set; }
    }

    public interface GeocodingProvider
    {
        GeoCoderStatusCode GetPoints(string keywords, out List<PointLatLng> pointList);

        Placemark? GetPlacemark(PointLatLng location, out GeoCoderStatusCode status);
    }

    public class Singleton<T> where T : new()
    {
        private static readonly Lazy<T> _instance = new Lazy<T>(() => new T());

        public static T Instance => _instance.Value;
    }

    /// <summary>A tile image: its encoded bytes.</summary>
    public class PureImage : IDisposable
    {
        public PureImage(byte[] data) => Data = new MemoryStream(data, false);

        public MemoryStream Data { get; private set; }

        public void Dispose()
        {
            Data?.Dispose();
            Data = null;
        }
    }

    /// <summary>The tile cache in memory, keyed by provider, zoom and tile.</summary>
    public class MemoryCache
    {
        private readonly Dictionary<string, byte[]> _tiles = new Dictionary<string, byte[]>();

        internal static string Key(GMapProvider provider, GPoint pos, int zoom) => provider.Name + "/" + zoom + "/" + pos.X + "/" + pos.Y;

        internal bool TryGet(string key, out byte[] data)
        {
            lock (_tiles)
                return _tiles.TryGetValue(key, out data);
        }

        internal void Add(string key, byte[] data)
        {
            lock (_tiles)
                _tiles[key] = data;
        }

        public void Clear()
        {
            lock (_tiles)
                _tiles.Clear();
        }
    }

    /// <summary>The map engine: cache settings and tile fetching.</summary>
    public class GMaps : Singleton<GMaps>
    {
        public AccessMode Mode { get; set; } = AccessMode.ServerAndCache;
        public bool UseMemoryCache { get; set; } = true;
        public bool CacheOnIdleRead { get; set; } = true;
        public bool BoostCacheEngine { get; set; }
        public MemoryCache MemoryCache { get; } = new MemoryCache();

        public event Action OnTileCacheStart;
        public event Action OnTileCacheComplete;

        /// <summary>Nothing caches in the background here, so there is nothing to cancel.</summary>
        public void CancelTileCaching() { }

        /// <summary>Reads a tile from the cache, else (unless the mode is cache-only) from the provider.</summary>
        public PureImage GetImageFrom(GMapProvider provider, GPoint pos, int zoom, out Exception result)
        {
            result = null;
            var key = MemoryCache.Key(provider, pos, zoom);
            if (UseMemoryCache && MemoryCache.TryGet(key, out var data))
                return new PureImage(data);
            if (Mode == AccessMode.CacheOnly)
            {
                result = new Exception("No such tile in the cache");
                return null;
            }
            data = provider.GetTileImage(pos, zoom);
            if (data == null)
            {
                result = new Exception("No tile from " + provider.Name);
                return null;
            }
            if (Mode == AccessMode.ServerAndCache || UseMemoryCache)
                MemoryCache.Add(key, data);
            return new PureImage(data);
        }

        /// <summary>The stand-in has no tile database: it reads no tiles from the file, only reports start and end.</summary>
        public bool ImportFromGMDB(string file)
        {
            OnTileCacheStart?.Invoke();
            OnTileCacheComplete?.Invoke();
            return File.Exists(file);
        }
    }

    /// <summary>The Web Mercator projection on 256-pixel tiles.</summary>
    public class PureProjection
    {
        public const int TileSize = 256;

        public double MapSize(double zoom) => TileSize * Math.Pow(2, zoom);

        public (double X, double Y) FromLatLngToPixel(double lat, double lng, double zoom)
        {
            lat = Math.Max(-85.05112878, Math.Min(85.05112878, lat));
            var size = MapSize(zoom);
            var sinLat = Math.Sin(lat * Math.PI / 180);
            var x = (lng + 180) / 360 * size;
            var y = (0.5 - Math.Log((1 + sinLat) / (1 - sinLat)) / (4 * Math.PI)) * size;
            return (x, y);
        }

        public PointLatLng FromPixelToLatLng(double x, double y, double zoom)
        {
            var size = MapSize(zoom);
            var lng = x / size * 360 - 180;
            var lat = 90 - 360 * Math.Atan(Math.Exp((y / size - 0.5) * 2 * Math.PI)) / Math.PI;
            return new PointLatLng(lat, lng);
        }

        /// <summary>The largest tile index at this zoom, in each direction.</summary>
        public GSize GetTileMatrixMaxXY(int zoom)
        {
            var n = (1L << zoom) - 1;
            return new GSize(n, n);
        }

        /// <summary>The tiles covering the rectangle at this zoom, widened by padding tiles on each side.</summary>
        public List<GPoint> GetAreaTileList(RectLatLng rect, int zoom, int padding)
        {
            var max = GetTileMatrixMaxXY(zoom);
            var topLeft = FromLatLngToPixel(rect.Lat, rect.Lng, zoom);
            var rightBottom = FromLatLngToPixel(rect.Lat - rect.HeightLat, rect.Lng + rect.WidthLng, zoom);
            long x0 = Math.Max(0, (long)(topLeft.X / TileSize) - padding), y0 = Math.Max(0, (long)(topLeft.Y / TileSize) - padding);
            long x1 = Math.Min(max.Width, (long)(rightBottom.X / TileSize) + padding), y1 = Math.Min(max.Height, (long)(rightBottom.Y / TileSize) + padding);
            var list = new List<GPoint>();
            for (var x = x0; x <= x1; x++)
                for (var y = y0; y <= y1; y++)
                    list.Add(new GPoint(x, y));
            return list;
        }
    }
}

namespace GMap.NET.MapProviders
{
    /// <summary>A tile source. The stand-in's providers have no server, so they give no tiles.</summary>
    public abstract class GMapProvider
    {
        public static LanguageType Language { get; set; } = LanguageType.ChineseSimplified;

        public abstract string Name { get; }

        public virtual PureProjection Projection { get; } = new PureProjection();

        public virtual GMapProvider[] Overlays => new[] { this };

        public virtual byte[] GetTileImage(GPoint pos, int zoom) => null;

        public override string ToString() => Name;
    }

    public class NamedMapProvider : GMapProvider, GeocodingProvider
    {
        internal NamedMapProvider(string name) => Name = name;

        public override string Name { get; }

        public GeoCoderStatusCode GetPoints(string keywords, out List<PointLatLng> pointList)
        {
            pointList = new List<PointLatLng>();
            return GeoCoderStatusCode.G_GEO_UNKNOWN_ADDRESS;
        }

        public Placemark? GetPlacemark(PointLatLng location, out GeoCoderStatusCode status)
        {
            status = GeoCoderStatusCode.G_GEO_UNKNOWN_ADDRESS;
            return null;
        }
    }

    public class TurkeyMapProvider : NamedMapProvider
    {
        public TurkeyMapProvider() : base("TurkeyMap") { }
    }

    public static class GMapProviders
    {
        public static readonly NamedMapProvider GoogleChinaMap = new NamedMapProvider("GoogleChinaMap");
        public static readonly NamedMapProvider GoogleChinaHybridMap = new NamedMapProvider("GoogleChinaHybridMap");
        public static readonly NamedMapProvider OpenStreetMap = new NamedMapProvider("OpenStreetMap");
    }
}
