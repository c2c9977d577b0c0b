/*
 * Map marker that draws a circle scaled to a ground radius. The constructor turns the radius into
 * a latitude offset and stores a point that far north of the centre. RefreshShape projects both
 * points to map pixels and uses their distance as the circle's radius in pixels. The drawn size
 * only follows zoom when RefreshShape is called again.
 */
using System;
using System.Windows.Shapes;

namespace PrireRa.IndustryToolDesktop.Models
{
    public class NoflyGmapMark2 : GMap.NET.WindowsPresentation.GMapMarker
    {
        public double Radius { get; protected set; }
        private GMap.NET.PointLatLng _bound;
        /// <summary>
        /// The radius is divided by this to give degrees of latitude; for example, 555 / 111000 =
        /// 0.005.
        /// </summary>
        public const double DistPerLat = 111000;

        public NoflyGmapMark2(GMap.NET.PointLatLng point, double radius) : base(point)
        {
            Radius = radius;
            Shape = new Views.MarkOfCircle();
            double lat = radius / DistPerLat;
            double bondLat = point.Lat + lat <= 180 ? point.Lat + lat : point.Lat = lat;
            _bound = new GMap.NET.PointLatLng(bondLat, point.Lng);
        }

        public void RefreshShape(GMap.NET.WindowsPresentation.GMapControl map)
        {
            var circle = Shape as System.Windows.FrameworkElement;
            var pLocal = map.FromLatLngToLocal(this.Position);
            var bLocal = map.FromLatLngToLocal(_bound);
            long dx = bLocal.X - pLocal.X;
            long dy = bLocal.Y - pLocal.Y;
            var r = Math.Sqrt(dx * dx + dy * dy);
            // The circle is sized to the diameter, and the negative half-size offset centres it on
            // Position; for example, r = 20 gives a 40×40 shape offset by (-20, -20).
            circle.Width = r * 2;
            circle.Height = r * 2;
            this.Offset = new System.Windows.Point(-circle.Width / 2, -circle.Height / 2);
        }
    }
}
