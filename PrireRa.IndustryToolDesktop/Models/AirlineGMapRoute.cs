/*
 * Builds and refreshes the WPF path that draws a flight route on a GMap.NET map from a WayLine's
 * sub-items. RegenerateShape converts each item's WGS84 coordinates to GCJ02 and projects them to
 * local pixels relative to the route's Position. It collects the results, each with its mission,
 * in PointAndMissionEx records. CreateRoutePathData turns that list into one PathFigure: straight
 * lines for plain go-to points, cubic Bezier curves for SGoToAction points using control points
 * from CalPoints, and segments supplied by the collection itself for generated point collections.
 * The stroke style is set once in CreateRoutePath; later regenerations only swap the geometry, and
 * SetPathColor changes the brush in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Shapes;
using PrireRa.CommercialServices.Models;
using PrireRa.IndustryToolDesktop.Actions;
using PrireRa.IndustryToolDesktop.Views;
using GMap.NET;
using GMap.NET.WindowsPresentation;

namespace PrireRa.IndustryToolDesktop.Models
{
    /// <summary>
    /// Keeps the stroke settings given at construction; only the brush can change afterwards,
    /// through SetPathColor.
    /// </summary>
    public class AirlineGMapRoute : GMapRoute
    {
        private readonly double _strokeThickness;
        private Brush _strokeBrush;
        private readonly double _opacity;
        /// <summary>
        /// Route model whose SubItems are read again on every regeneration, so edits to it show up
        /// the next time RegenerateShape runs.
        /// </summary>
        private readonly WayLine _wayLine;

        public AirlineGMapRoute(double strokeThickness, Brush strokeBrush, double opacity, WayLine wayLine)
        {
            _strokeThickness = strokeThickness;
            _strokeBrush = strokeBrush;
            _opacity = opacity;
            _wayLine = wayLine;
        }

        /// <inheritdoc/>
        public override void RegenerateShape(GMapControl map)
        {
            // A null map leaves the current Shape untouched.
            if (map != null)
            {
                // 如果 subitems.Count == 1，也需要把航线画出来，方便后续修改航点操作。
                bool draw = false;
                // Drawing needs either two or more items or a first item that is a collection: a
                // lone plain waypoint clears the Shape, while a lone collection is drawn.
                if (_wayLine.SubItems.Count > 0)
                {
                    if (_wayLine.SubItems[0] is MissionExCollectionBase || _wayLine.SubItems.Count > 1)
                    {
                        draw = true;
                    }
                }

                if (draw)
                {
                    #region 设置起飞点

                    // Position becomes the first point, or the first point of a leading
                    // collection; if that collection is empty, Position keeps its previous value.
                    double lat, lng;
                    var firstPoint = _wayLine.SubItems[0] as MissionEx;
                    if (firstPoint != null) // 无需操作
                    {
                        lat = firstPoint.Latitude;
                        lng = firstPoint.Longitude;
                        MyGMapControl.ConverterLatLng(ref lat, ref lng, GpsDataType.WGS84, GpsDataType.GCJ02);
                        Position = new PointLatLng(lat, lng);
                    }
                    else
                    {
                        var firstMissionCollection = _wayLine.SubItems[0] as MissionExCollectionBase;
                        if (firstMissionCollection != null && firstMissionCollection.Count > 0) // 需要反算
                        {
                            var p = firstMissionCollection[0];
                            lat = p.Latitude;
                            lng = p.Longitude;
                            MyGMapControl.ConverterLatLng(ref lat, ref lng, GpsDataType.WGS84, GpsDataType.GCJ02);
                            Position = new PointLatLng(lat, lng);
                        }
                    }

                    #endregion

                    var localPath = new List<PointAndMissionEx>(_wayLine.SubItems.Count);
                    // p0 is the anchor's local pixel, and every point below is stored as an offset
                    // from it, so the geometry is relative to Position. For example, an anchor at
                    // (400, 300) and a waypoint at (450, 280) give the local point (50, -20).
                    var gMapPoint = Map.FromLatLngToLocal(Position);
                    var p0 = new Point(gMapPoint.X, gMapPoint.Y);
                    // Items that are neither a MissionEx with a GoToAction nor a
                    // MissionExCollectionBase are left out of localPath and are not drawn.
                    for (var i = 0; i < _wayLine.SubItems.Count; i++)
                    {
                        var subItem = _wayLine.SubItems[i];
                        var missionEx = subItem as MissionEx;
                        if (missionEx != null && missionEx.Action is GoToAction) // 通过直线连接的航点，单3个点
                        {
                            lat = missionEx.Latitude;
                            lng = missionEx.Longitude;
                            MyGMapControl.ConverterLatLng(ref lat, ref lng, GpsDataType.WGS84, GpsDataType.GCJ02);
                            var latLng = new PointLatLng(lat, lng);
                            var point = Map.FromLatLngToLocal(latLng);
                            // Only JXBJ items move their own marker along with the point; other
                            // items' markers are not touched here.
                            if (subItem.ActionType == FlightActionType.JXBJ)
                            {
                                // 限位半径需要绑定，每次修改都重新设定
                                if (missionEx.GMapMarker != null)
                                    missionEx.GMapMarker.Position = latLng;
                            }
                            localPath.Add(new PointAndMissionEx
                            {
                                Point = new Point(point.X - p0.X, point.Y - p0.Y),
                                MissionEx = missionEx
                            });
                        }
                        else
                        {
                            var missionCollection = subItem as MissionExCollectionBase;
                            if (missionCollection != null) // 由线路算法生成的航点
                            {
                                // 依次存储航点
                                GPoint point;
                                // A collection is placed at its first member's projected point; an
                                // empty one falls back to the default GPoint (0, 0), which is
                                // still offset by p0. Its drawn segments come from OnMergeingPath,
                                // which receives the map and the same anchor p0.
                                var firstMissionEx = missionCollection.FirstOrDefault();
                                if (firstMissionEx != null)
                                {
                                    lat = firstMissionEx.Latitude;
                                    lng = firstMissionEx.Longitude;
                                    MyGMapControl.ConverterLatLng(ref lat, ref lng, GpsDataType.WGS84, GpsDataType.GCJ02);
                                    point = Map.FromLatLngToLocal(new PointLatLng(lat, lng));
                                }
                                else
                                {
                                    point = new GPoint();
                                }

                                localPath.Add(new PointAndMissionEx
                                {
                                    Point = new Point(point.X - p0.X, point.Y - p0.Y),
                                    MissionEx = missionCollection,
                                    PathSegments = missionCollection.OnMergeingPath(map, p0)
                                });
                            }
                        }
                    }

                    // Reusing an existing Path keeps its stroke, opacity and visibility, including
                    // a brush set by SetPathColor, and replaces only the geometry; the first
                    // regeneration builds a fully styled Path instead.
                    if (Shape is Path path) // 需要重绘
                    {
                        path.Data = CreateRoutePathData(localPath);
                    }
                    else
                    {
                        Shape = CreateRoutePath(localPath);
                    }

                    // The list is only needed while building the geometry, so it is emptied once
                    // the Path holds its data.
                    localPath.Clear();
                }
                else
                {
                    Shape = null;
                }
            }
        }

        /// <summary>
        /// 修改航线颜色
        /// </summary>
        /// <param name="color"></param>
        public void SetPathColor(Brush color)
        {
            // The brush is stored first so that a Path built later by CreateRoutePath also uses
            // it.
            _strokeBrush = color;
            if (Shape != null)
            {
                Shape.UpdateLayout();
                (Shape as Path).Stroke = _strokeBrush;
                // Hiding depends on the exact Brushes.Transparent instance, compared by reference;
                // any other brush, even another transparent one, leaves the route visible.
                if (color == Brushes.Transparent)
                {
                    Shape.Visibility = Visibility.Hidden;
                }
                else
                {
                    Shape.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// 创建航线路径
        /// </summary>
        protected virtual Path CreateRoutePath(List<PointAndMissionEx> localPath, bool addBlurEffect = false)
        {
            var pathGeometry = CreateRoutePathData(localPath);
            var path = new Path { Data = pathGeometry };
            // RegenerateShape calls this with the default, so the blur only applies when an
            // override or subclass passes true.
            if (addBlurEffect)
            {
                var blurEffect = new BlurEffect
                {
                    KernelType = KernelType.Gaussian,
                    Radius = 3.0,
                    RenderingBias = RenderingBias.Performance
                };
                path.Effect = blurEffect;
            }

            path.Stroke = _strokeBrush;
            path.StrokeThickness = _strokeThickness;
            path.StrokeLineJoin = PenLineJoin.Round;
            path.StrokeStartLineCap = PenLineCap.Triangle;
            path.StrokeEndLineCap = PenLineCap.Square;
            path.Opacity = _opacity;
            // Hit testing is off so that mouse input on the line reaches whatever lies beneath it
            // on the map.
            path.IsHitTestVisible = false;
            return path;
        }

        /// <summary>
        /// 创建航线几何数据
        /// </summary>
        protected virtual PathGeometry CreateRoutePathData(List<PointAndMissionEx> localPath)
        {
            // CalPoints adds exactly two control points per item, so item i's incoming control
            // point is at index 2i and its outgoing one at 2i + 1.
            var controlPoints = new List<Point>();
            PathFigure figure;
            for (var i = 0; i < localPath.Count; i++)
            {
                CalPoints(localPath, i, out var points);
                controlPoints.AddRange(points);
            }

            if (localPath.Count > 0)
            {
                // The figure starts on the first point, so the first item's own segment has zero
                // length. Items matching no branch add nothing, and the next segment continues
                // from the last point reached.
                figure = new PathFigure { StartPoint = localPath[0].Point };
                for (var i = 0; i < localPath.Count; i++)
                {
                    var mission = localPath[i].MissionEx;
                    if (mission.Action is SGoToAction)
                    {
                        if (i > 0)
                        {
                            MissionActionBase previousAction = null;
                            var previousMission = localPath[i - 1].MissionEx as MissionEx;
                            if (previousMission != null)
                            {
                                previousAction = previousMission.Action;
                            }

                            // When an SGoToAction point follows a plain go-to point (neither
                            // SGoToAction nor InnerCircleAngleAction), a zero-length cubic segment
                            // sitting on the previous point is inserted as a smooth join before
                            // the curve.
                            if (previousAction is GoToAction && !(previousAction is SGoToAction) &&
                                !(previousAction is InnerCircleAngleAction))
                            {
                                var previousPoint = localPath[i - 1].Point;
                                var joinSegment = new BezierSegment(previousPoint, previousPoint, previousPoint, true)
                                {
                                    IsSmoothJoin = true
                                };
                                figure.Segments.Add(joinSegment);
                            }
                        }

                        // The curve into point i uses the previous item's outgoing control point
                        // and this item's incoming one; for i = 0, both control points are
                        // controlPoints[0].
                        var bezierSegment = new BezierSegment(i > 0 ? controlPoints[i * 2 - 1] : controlPoints[0],
                            controlPoints[i * 2], localPath[i].Point, true)
                        {
                            IsSmoothJoin = true
                        };
                        figure.Segments.Add(bezierSegment);
                    }
                    else if (mission.Action is GoToAction && !(mission.Action is INoFlightRoutDrawingAction) ||
                             mission.Action is LandAction)
                    {
                        figure.Segments.Add(new LineSegment { Point = localPath[i].Point });
                    }
                    else if (mission is MissionExCollectionBase)
                    {
                        foreach (var segment in localPath[i].PathSegments)
                        {
                            figure.Segments.Add(segment);
                        }
                    }
                }

                controlPoints.Clear();
            }
            else
            {
                // With no items, the geometry holds a single empty figure and the path draws
                // nothing.
                figure = new PathFigure();
            }

            return new PathGeometry(new PathFigureCollection { figure });
        }

        /// <summary>
        /// 计算贝塞尔曲线的控制点
        /// </summary>
        private static void CalPoints(List<PointAndMissionEx> list, int n, out List<Point> pointsOut)
        {
            // pointsOut[0] starts at the midpoint to the previous point and pointsOut[1] at the
            // midpoint to the next; the first and last items use their own point there. Both are
            // shifted so their average lands on the item's point, then pulled 10% toward it.
            // Example: previous (0,0), point (10,0) and next (10,10) give midpoints (5,0) and
            // (10,5) with average (7.5,2.5). That gives the offset (2.5,-2.5), and the final
            // points are (7.75,-2.25) and (12.25,2.25).
            pointsOut = new List<Point> { default(Point), default(Point) };
            if (n == 0)
            {
                pointsOut[0] = list[0].Point;
            }
            else
            {
                pointsOut[0] = Average(list[n - 1].Point, list[n].Point);
            }

            if (n == list.Count - 1)
            {
                pointsOut[1] = list[list.Count - 1].Point;
            }
            else
            {
                pointsOut[1] = Average(list[n].Point, list[n + 1].Point);
            }

            var average = Average(pointsOut[0], pointsOut[1]);
            var offset = Sub(list[n].Point, average);
            pointsOut[0] = Mul(Add(pointsOut[0], offset), list[n].Point, 0.9);
            pointsOut[1] = Mul(Add(pointsOut[1], offset), list[n].Point, 0.9);
        }

        private static Point Average(Point x, Point y)
        {
            return new Point((x.X + y.X) / 2.0, (x.Y + y.Y) / 2.0);
        }

        private static Point Add(Point x, Point y)
        {
            return new Point(x.X + y.X, x.Y + y.Y);
        }

        private static Point Sub(Point x, Point y)
        {
            return new Point(x.X - y.X, x.Y - y.Y);
        }

        /// <summary>
        /// Returns y + (x - y) * d, which moves x toward y; d = 0.9 keeps 90% of x's distance from
        /// y.
        /// </summary>
        private static Point Mul(Point x, Point y, double d)
        {
            var result = Sub(x, y);
            result = new Point(result.X * d, result.Y * d);
            result = Add(y, result);
            return result;
        }

        /// <summary>
        /// Holds an item's local pixel offset from the anchor p0 and the mission it came from. For
        /// collections it also holds the segments drawn for them; PathSegments stays null for
        /// single waypoints.
        /// </summary>
        protected class PointAndMissionEx
        {
            public Point Point { get; set; }

            public IMissionOnMap MissionEx { get; set; }

            public IEnumerable<PathSegment> PathSegments { get; set; }
        }
    }
}
