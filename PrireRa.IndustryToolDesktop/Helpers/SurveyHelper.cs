using System;
using System.Collections.Generic;
using System.Linq;
using MissionPlanner.Utilities;

namespace PrireRa.IndustryToolDesktop.Helpers
{
    /// <summary>
    /// 测区航线规划：按角度和间距生成平行航线，裁剪到测区多边形内，从起始角开始往返连接
    /// </summary>
    public static class SurveyHelper
    {
        public enum StartPosition
        {
            左下角,
            TopLeft,
            BottomRight,
            TopRight,
            /// <summary>测区第一个点</summary>
            Point
        }

        /// <summary>航线入口（引入段起点）</summary>
        public const string StateFlyMissionPoint = "FlyMission";
        /// <summary>开始拍照（航线进入测区）</summary>
        public const string StateTakePhotoPoint = "TakePhoto";
        /// <summary>转弯点（测区外的延伸点）</summary>
        public const string StateTurnAroundPoint = "TurnAround";
        /// <summary>停止拍照（航线离开测区）</summary>
        public const string StateNoTakePhotoPoint = "NoTakePhoto";
        /// <summary>按照片间隔的拍照位置</summary>
        public const string StateDoWorkPoint = "DoWork";

        private const double EARTH_RADIUS = 6378137.0;

        /// <summary>
        /// 生成测区航线
        /// </summary>
        /// <param name="polygon">测区多边形</param>
        /// <param name="altitude">高度</param>
        /// <param name="distance">照片间隔(m)</param>
        /// <param name="spacing">航线间距(m)</param>
        /// <param name="angle">测区角度(度)，航线方向为 angle+90（正北顺时针）</param>
        /// <param name="overshoot1">航线起点外延(m)</param>
        /// <param name="overshoot2">航线终点外延(m)</param>
        /// <param name="startpos">起始位置</param>
        /// <param name="minLaneSeparation">相邻两次飞行的最小航线间隔（条）</param>
        /// <param name="leadin">引入距离(m)</param>
        /// <param name="result">航点，Tag 为 State*Point；无法规划时为 null</param>
        public static void CreateSurveyGrid(List<PointLatLngAlt> polygon, double altitude, double distance, double spacing, double angle,
            double overshoot1, double overshoot2, StartPosition startpos, int minLaneSeparation, float leadin, out List<PointLatLngAlt> result)
        {
            result = null;
            if (polygon == null || polygon.Count < 3 || spacing <= 0) return;

            double lat0 = polygon[0].Lat, lng0 = polygon[0].Lng;
            double mPerDegLat = EARTH_RADIUS * Math.PI / 180;
            double mPerDegLng = mPerDegLat * Math.Cos(lat0 * Math.PI / 180);
            var pts = polygon.Select(p => new[] { (p.Lng - lng0) * mPerDegLng, (p.Lat - lat0) * mPerDegLat }).ToList();

            // 航线方向 d（东,北），间距方向 n
            double b = (angle + 90) * Math.PI / 180;
            double dx = Math.Sin(b), dy = Math.Cos(b);
            double nx = -dy, ny = dx;
            var u = pts.Select(p => p[0] * dx + p[1] * dy).ToList();
            var w = pts.Select(p => p[0] * nx + p[1] * ny).ToList();

            // 每条航线与多边形的交点，成对即测区内的航段
            var lanes = new List<Tuple<double, List<double[]>>>();
            for (double lw = w.Min() + spacing / 2; lw < w.Max(); lw += spacing)
            {
                var cuts = new List<double>();
                for (int i = 0; i < pts.Count; i++)
                {
                    int j = (i + 1) % pts.Count;
                    if ((w[i] <= lw) != (w[j] <= lw))
                    {
                        cuts.Add(u[i] + (lw - w[i]) / (w[j] - w[i]) * (u[j] - u[i]));
                    }
                }
                cuts.Sort();
                var segments = new List<double[]>();
                for (int k = 0; k + 1 < cuts.Count; k += 2)
                {
                    segments.Add(new[] { cuts[k], cuts[k + 1] });
                }
                if (segments.Count > 0) lanes.Add(Tuple.Create(lw, segments));
            }
            if (lanes.Count == 0) return;

            // 航线顺序：相邻两次飞行至少间隔 minLaneSeparation 条
            int step = Math.Max(1, minLaneSeparation);
            var order = new List<int>();
            for (int s = 0; s < step; s++)
            {
                for (int k = s; k < lanes.Count; k += step) order.Add(k);
            }

            // 起始角：在 (正序/倒序) × (正向/反向) 中选第一点离起始角最近的
            double tx, ty;
            if (startpos == StartPosition.Point)
            {
                tx = pts[0][0];
                ty = pts[0][1];
            }
            else
            {
                tx = startpos == StartPosition.TopRight || startpos == StartPosition.BottomRight ? pts.Max(p => p[0]) : pts.Min(p => p[0]);
                ty = startpos == StartPosition.TopRight || startpos == StartPosition.TopLeft ? pts.Max(p => p[1]) : pts.Min(p => p[1]);
            }
            bool reverseLanes = false, forward = true;
            double best = double.MaxValue;
            foreach (bool rev in new[] { false, true })
            {
                var first = lanes[rev ? order[order.Count - 1] : order[0]];
                foreach (bool fwd in new[] { true, false })
                {
                    double a = fwd ? first.Item2.First()[0] : first.Item2.Last()[1];
                    double ex = a * dx + first.Item1 * nx, ey = a * dy + first.Item1 * ny;
                    double dist = (ex - tx) * (ex - tx) + (ey - ty) * (ey - ty);
                    if (dist < best)
                    {
                        best = dist;
                        reverseLanes = rev;
                        forward = fwd;
                    }
                }
            }
            if (reverseLanes) order.Reverse();

            var output = new List<PointLatLngAlt>();
            Action<double, double, string> add = (along, across, tag) =>
            {
                double x = along * dx + across * nx, y = along * dy + across * ny;
                output.Add(new PointLatLngAlt(lat0 + y / mPerDegLat, lng0 + x / mPerDegLng, altitude, tag));
            };
            foreach (var index in order)
            {
                var lane = lanes[index];
                double sign = forward ? 1 : -1;
                IEnumerable<double[]> segments = forward ? lane.Item2 : Enumerable.Reverse(lane.Item2);
                foreach (var seg in segments)
                {
                    double start = forward ? seg[0] : seg[1], end = forward ? seg[1] : seg[0];
                    if (leadin > 0) add(start - sign * (overshoot1 + leadin), lane.Item1, StateFlyMissionPoint);
                    add(start - sign * overshoot1, lane.Item1, StateTurnAroundPoint);
                    add(start, lane.Item1, StateTakePhotoPoint);
                    if (distance > 0)
                    {
                        for (double along = 0; along <= Math.Abs(end - start); along += distance)
                        {
                            add(start + sign * along, lane.Item1, StateDoWorkPoint);
                        }
                    }
                    add(end, lane.Item1, StateNoTakePhotoPoint);
                    add(end + sign * overshoot2, lane.Item1, StateTurnAroundPoint);
                }
                forward = !forward;
            }
            result = output;
        }
    }
}
