// Stand-in for GMap.NET.WindowsPresentation (GMapControl, GMapMarker, GMapRoute, GMapPolygon), which no
// registry here serves: only the members DorreVia calls, written from its callers. It draws no tiles: the
// control holds its markers, centre and zoom and converts between screen and map with Web Mercator.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using GMap.NET.MapProviders;

namespace GMap.NET.WindowsPresentation
{
    public enum HelperLineOptions { DontShow }

    public class GMapControl : Control
    {
        public GMapControl()
        {
            Markers.CollectionChanged += (s, e) =>
            {
                if (e.OldItems != null)
                    foreach (GMapMarker m in e.OldItems)
                        if (m.Map == this)
                            m.Map = null;
                if (e.NewItems != null)
                    foreach (GMapMarker m in e.NewItems)
                    {
                        m.Map = this;
                        (m as GMapRoute)?.RegenerateShape(this);
                    }
            };
        }

        public ObservableCollection<GMapMarker> Markers { get; } = new ObservableCollection<GMapMarker>();
        public GMapProvider MapProvider { get; set; } = GMapProviders.GoogleChinaMap;
        public GMaps Manager => GMaps.Instance;
        public int MinZoom { get; set; }
        public int MaxZoom { get; set; } = 17;
        public MouseButton DragButton { get; set; } = MouseButton.Right;
        public MouseWheelZoomType MouseWheelZoomType { get; set; }
        public bool ShowCenter { get; set; } = true;
        public int LevelsKeepInMemmory { get; set; }
        public HelperLineOptions HelperLineOption { get; set; }
        public bool CanDragMap { get; set; } = true;
        public bool TouchEnabled { get; set; } = true;
        public bool IgnoreMarkerOnMouseWheel { get; set; }
        public RectLatLng SelectedArea { get; set; }

        public event Action OnMapZoomChanged;
        public event Action<PointLatLng> OnPositionChanged;

        private PointLatLng _position;
        private double _zoom;

        public PointLatLng Position
        {
            get => _position;
            set
            {
                _position = value;
                OnPositionChanged?.Invoke(value);
            }
        }

        /// <summary>The zoom level, kept between MinZoom and MaxZoom.</summary>
        public double Zoom
        {
            get => _zoom;
            set
            {
                value = Math.Max(MinZoom, Math.Min(MaxZoom, value));
                if (value == _zoom)
                    return;
                _zoom = value;
                foreach (var route in Markers.OfType<GMapRoute>().ToList())
                    route.RegenerateShape(this);
                OnMapZoomChanged?.Invoke();
            }
        }

        /// <summary>The map area this control shows.</summary>
        public RectLatLng ViewArea
        {
            get
            {
                var topLeft = FromLocalToLatLng(0, 0);
                var rightBottom = FromLocalToLatLng((int)ActualWidth, (int)ActualHeight);
                return new RectLatLng(topLeft.Lat, topLeft.Lng, rightBottom.Lng - topLeft.Lng, topLeft.Lat - rightBottom.Lat);
            }
        }

        /// <summary>Centres on the markers with this z-index (all markers if null) at the largest zoom that shows them all.</summary>
        public bool ZoomAndCenterMarkers(int? zIndex)
        {
            var points = Markers.Where(m => zIndex == null || m.ZIndex == zIndex)
                .SelectMany(m => m is GMapRoute r && r.Points.Count > 0 ? r.Points : new List<PointLatLng> { m.Position }).ToList();
            if (points.Count == 0)
                return false;
            double top = points.Max(p => p.Lat), bottom = points.Min(p => p.Lat), left = points.Min(p => p.Lng), right = points.Max(p => p.Lng);
            Position = new PointLatLng((top + bottom) / 2, (left + right) / 2);
            var projection = MapProvider.Projection;
            var zoom = MaxZoom;
            for (; zoom > MinZoom; zoom--)
            {
                var a = projection.FromLatLngToPixel(top, left, zoom);
                var b = projection.FromLatLngToPixel(bottom, right, zoom);
                if (b.X - a.X <= ActualWidth && b.Y - a.Y <= ActualHeight)
                    break;
            }
            Zoom = zoom;
            return true;
        }

        /// <summary>The map point under a point of this control.</summary>
        public PointLatLng FromLocalToLatLng(int x, int y)
        {
            var c = MapProvider.Projection.FromLatLngToPixel(Position.Lat, Position.Lng, Zoom);
            return MapProvider.Projection.FromPixelToLatLng(c.X + x - ActualWidth / 2, c.Y + y - ActualHeight / 2, Zoom);
        }

        /// <summary>The point of this control showing a map point.</summary>
        public GPoint FromLatLngToLocal(PointLatLng point)
        {
            var c = MapProvider.Projection.FromLatLngToPixel(Position.Lat, Position.Lng, Zoom);
            var p = MapProvider.Projection.FromLatLngToPixel(point.Lat, point.Lng, Zoom);
            return new GPoint((long)Math.Round(p.X - c.X + ActualWidth / 2), (long)Math.Round(p.Y - c.Y + ActualHeight / 2));
        }
    }

    public class GMapMarker : INotifyPropertyChanged
    {
        private PointLatLng _position;
        private UIElement _shape;

        public GMapMarker(PointLatLng pos) => _position = pos;

        public event PropertyChangedEventHandler PropertyChanged;

        public GMapControl Map { get; internal set; }
        public Point Offset { get; set; }
        public int ZIndex { get; set; }

        public PointLatLng Position
        {
            get => _position;
            set { _position = value; OnPropertyChanged(nameof(Position)); }
        }

        public UIElement Shape
        {
            get => _shape;
            set { _shape = value; OnPropertyChanged(nameof(Shape)); }
        }

        /// <summary>Drops the shape and leaves the map.</summary>
        public virtual void Clear()
        {
            Shape = null;
            Map = null;
        }

        protected void OnPropertyChanged(string name) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }

    /// <summary>A marker drawn through several map points; its shape is built from the points relative to its position.</summary>
    public class GMapRoute : GMapMarker
    {
        public GMapRoute() : this(Enumerable.Empty<PointLatLng>()) { }

        public GMapRoute(IEnumerable<PointLatLng> points) : base(points.FirstOrDefault()) => Points = new List<PointLatLng>(points);

        public List<PointLatLng> Points { get; }

        public virtual void RegenerateShape(GMapControl map)
        {
            if (map == null)
                return;
            Map = map;
            if (Points.Count > 0)
                Position = Points[0];
            var origin = map.FromLatLngToLocal(Position);
            var local = Points.Select(p => map.FromLatLngToLocal(p)).Select(p => new Point(p.X - origin.X, p.Y - origin.Y)).ToList();
            Shape = CreatePath(local, false);
        }

        protected virtual Path CreatePath(List<Point> localPath, bool closed)
        {
            var figure = new PathFigure { IsClosed = closed, IsFilled = closed };
            if (localPath.Count > 0)
                figure.StartPoint = localPath[0];
            foreach (var p in localPath.Skip(1))
                figure.Segments.Add(new LineSegment(p, true));
            return new Path { Data = new PathGeometry(new[] { figure }), Stroke = Brushes.Navy, StrokeThickness = 2 };
        }
    }

    /// <summary>A closed route.</summary>
    public class GMapPolygon : GMapRoute
    {
        public GMapPolygon(IEnumerable<PointLatLng> points) : base(points) { }

        public override void RegenerateShape(GMapControl map)
        {
            base.RegenerateShape(map);
            if (Shape is Path path)
                ((PathGeometry)path.Data).Figures[0].IsClosed = ((PathGeometry)path.Data).Figures[0].IsFilled = true;
        }
    }
}
