/*
 * Extends the GMap.NET WPF map control with fixed zoom limits, left-button dragging, two-finger
 * pinch zoom and click or tap reporting in latitude and longitude. Static helpers convert
 * coordinates between WGS84 and GCJ02 through ChinaMapOffsetResolver and compute haversine
 * distance with an altitude term. A pinch runs in order: start seeds _cacheZoom from Zoom and sets
 * StopManipulating, each delta moves _cacheZoom and applies it, and completion clears the flag.
 * Mouse-left-down and touch-down store beginPoint, and the matching up handler compares against it
 * to tell a tap from a drag before raising MouseClick.
 */
using PrireRa.IndustryToolDesktop.ViewModel;
using GMap.NET;
using GMap.NET.MapProviders;
using GMap.NET.Extends;
using GMap.NET.WindowsPresentation;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Effects;
using PrireRa.IndustryToolDesktop.Models;
using System.Windows.Forms;
using PrireRa.IndustryToolDesktop.Helpers;

namespace PrireRa.IndustryToolDesktop.Views
{
    public class MyGMapControl : GMapControl
    {
        /// <summary>
        /// Running zoom level during a pinch: copied from Zoom when a manipulation starts on this
        /// control, then adjusted by every delta, so fractional steps add up instead of being
        /// re-read from Zoom.
        /// </summary>
        double _cacheZoom;

        /// <summary>
        /// True from a manipulation start on this control until any manipulation completes; while
        /// true, OnStylusMove skips the base handler.
        /// </summary>
        public bool StopManipulating { get; set; }

        /// <summary>
        /// When true, mouse moves reach the base handler even while Shift is held.
        /// </summary>
        public bool IsShiftKeyEnabled { get; set; }

        /// <summary>
        /// Raised by both the mouse-up and touch-up handlers when the pointer moved less than 4
        /// pixels since the press.
        /// </summary>
        public event EventHandler<MapClickEventArgs> MouseClick;

        public MyGMapControl()
        {
            // Zoom is limited to 5 through 19 and starts at 18.
            this.MinZoom = 5;
            this.MaxZoom = 19;
            this.Zoom = 18;
            this.Focusable = true;
            this.IsManipulationEnabled = true;
            this.DragButton = System.Windows.Input.MouseButton.Left;
            this.MouseWheelZoomType = GMap.NET.MouseWheelZoomType.MousePositionWithoutCenter;
            this.ShowCenter = false;

            this.LevelsKeepInMemmory = 2;
            this.HelperLineOption = HelperLineOptions.DontShow;
        }

        /// <summary>
        /// 角度转弧度
        /// </summary>
        private static double DegreesToRadians(double degrees)
        {
            return degrees * Math.PI / 180;
        }

        /// <summary>
        /// Changes the values only for WGS84 to GCJ02 or GCJ02 to WGS84; the same type in and out,
        /// BD09 input or any other input leaves lat and lng as they were.
        /// </summary>
        public static void ConverterLatLng(ref double lat, ref double lng, GpsDataType inputType, GpsDataType outputType)
        {
            switch (inputType)
            {
                case GpsDataType.WGS84:
                    if (outputType == GpsDataType.GCJ02)
                    {
                        LatLng ret = ChinaMapOffsetResolver.Instance.StandardToChinaMap(lat, lng);
                        lat = ret.Latitude;
                        lng = ret.Longitude;
                    }
                    break;
                case GpsDataType.GCJ02:
                    if (outputType == GpsDataType.WGS84)
                    {
                        LatLng ret = ChinaMapOffsetResolver.Instance.ChinaMapToStandard(lat, lng);
                        lat = ret.Latitude;
                        lng = ret.Longitude;
                    }
                    break;
                case GpsDataType.BD09:
                default:
                    break;
            }
        }

        /// <summary>
        /// Haversine formula: a and b are half the latitude and longitude differences in radians, d
        /// is the central angle, and R times d is the surface distance in metres; the altitude
        /// difference is then added by Pythagoras, so altitudes must be in metres. Example: from
        /// (0,0) to (0,1) with equal altitudes, b is 0.008727, d is 0.017453 and the result is
        /// about 111195 m.
        /// </summary>
        public static double CalcDistance(double lat1, double lng1, double alt1, double lat2, double lng2, double alt2)
        {
            var radiansX1 = MyGMapControl.DegreesToRadians(lat1);
            var radiansX2 = MyGMapControl.DegreesToRadians(lat2);
            var radiansY1 = MyGMapControl.DegreesToRadians(lng1);
            var radiansY2 = MyGMapControl.DegreesToRadians(lng2);
            var a = (radiansX2 - radiansX1) / 2;
            var b = (radiansY2 - radiansY1) / 2;

            var c = Math.Sin(a) * Math.Sin(a) + Math.Cos(radiansX1) * Math.Cos(radiansX2) * Math.Sin(b) * Math.Sin(b);
            var d = 2 * Math.Atan2(Math.Sqrt(c), Math.Sqrt(1 - c));
            const double R = 6371000;
            var distance = R * d;
            return Math.Sqrt(Math.Pow((alt2 - alt1), 2) + Math.Pow(distance, 2));
        }

        /// <summary>
        /// Passes zero for both altitudes, so only the surface distance remains.
        /// </summary>
        public static double CalcDistance(double lat1, double lng1, double lat2, double lng2)
        {
            return MyGMapControl.CalcDistance(lat1, lng1, 0, lat2, lng2, 0);
        }

        protected override void OnManipulationStarting(ManipulationStartingEventArgs e)
        {
            // With single touch disabled, one finger cannot start a manipulation; only multi-touch
            // pinches drive the zoom code below.
            e.IsSingleTouchEnabled = false;

            base.OnManipulationStarting(e);
            //for WPF4.0
            e.ManipulationContainer = this;
            // Only scale is reported, so deltas carry no translation or rotation.
            e.Mode = ManipulationModes.Scale;
        }

        protected override void OnManipulationStarted(ManipulationStartedEventArgs e)
        {
            base.OnManipulationStarted(e);

            // Only manipulations that begin on the control itself seed the zoom and set the flag;
            // ones starting on child elements are ignored here.
            if (e.OriginalSource == this)
            {
                this._cacheZoom = this.Zoom;
                this.StopManipulating = true;
            }
        }

        protected override void OnManipulationDelta(ManipulationDeltaEventArgs e)
        {
            base.OnManipulationDelta(e);

            if (e.OriginalSource == this)
            {
                Vector scale = e.DeltaManipulation.Scale;
                var temp = scale.X;
                var temp2 = scale.Y;
                // An unchanged scale (1,1) has length √2 and changes nothing; the difference is
                // doubled and subtracted. Example: scale (1.1,1.1) has length 1.556, so √2 minus
                // that is −0.141 and the zoom rises by 0.283; (0.9,0.9) lowers it by 0.283.
                _cacheZoom -= (Math.Sqrt(2) - Math.Sqrt(temp * temp + temp2 * temp2)) * 2;
                if (_cacheZoom != this.Zoom)
                {
                    this.Zoom = _cacheZoom;
                }
            }
        }

        protected override void OnManipulationCompleted(ManipulationCompletedEventArgs e)
        {
            // Cleared for every completion, whatever its source, before the base handler runs.
            this.StopManipulating = false;

            base.OnManipulationCompleted(e);
        }

        protected override void OnStylusMove(StylusEventArgs e)
        {
            if (!StopManipulating)
            {
                base.OnStylusMove(e);
            }
        }

        /// <summary>
        /// Press position in control pixels, written by the mouse-left-down and touch-down handlers
        /// and read by the matching up handler.
        /// </summary>
        Point beginPoint;
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            beginPoint = e.GetPosition(this);
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            Point point = e.GetPosition(this);
            var offsetX = point.X - beginPoint.X;
            var offsetY = point.Y - beginPoint.Y;
            var distance = Math.Sqrt( offsetX * offsetX + offsetY * offsetY);
            // Under 4 pixels counts as a click: a move of (3,2) is 3.6 and fires, (3,3) is 4.24
            // and does not.
            if (distance < 4)
            {
                // The pixel position is truncated to whole pixels before conversion, while
                // MousePosition keeps the exact point.
                var latLng = this.FromLocalToLatLng((int) (point.X), (int) (point.Y));
                MouseClick?.Invoke(this, new MapClickEventArgs
                    {
                        MousePosition = point,
                        Poistion = latLng
                    });
            }

        }

        protected override void OnTouchDown(TouchEventArgs e)
        {
            base.OnTouchDown(e);
            beginPoint = e.GetTouchPoint(this).Position;
        }

        protected override void OnTouchUp(TouchEventArgs e)
        {
            base.OnTouchUp(e);
            // Touches whose source is a child element are not reported as map clicks.
            if (e.OriginalSource == this)
            {
                Point point = e.GetTouchPoint(this).Position;
                var offsetX = point.X - beginPoint.X;
                var offsetY = point.Y - beginPoint.Y;
                var distance = Math.Sqrt(offsetX * offsetX + offsetY * offsetY);
                if (distance < 4)
                {
                    var latLng = this.FromLocalToLatLng((int)(point.X), (int)(point.Y));
                    MouseClick?.Invoke(this, new MapClickEventArgs
                    {
                        MousePosition = point,
                        Poistion = latLng
                    });
                }
            }
        }

        /// <summary>
        /// While Shift is held and IsShiftKeyEnabled is false, the move is marked handled and the
        /// base handler is skipped; the Shift state is read through the Windows Forms ModifierKeys.
        /// </summary>
        protected override void OnMouseMove(System.Windows.Input.MouseEventArgs e)
        {
            if (this.IsShiftKeyEnabled)
            {
                base.OnMouseMove(e);
                return;
            }

            if ((System.Windows.Forms.Control.ModifierKeys & Keys.Shift) == Keys.Shift)
            {
                e.Handled = true;
                return;
            }
            base.OnMouseMove(e);
        }

    }

    /// <summary>
    /// Carries the clicked point in control pixels and the map coordinate converted from it.
    /// </summary>
    public class MapClickEventArgs : EventArgs
    {
        public Point MousePosition { get; set; }
        public PointLatLng Poistion { get; set; }
    }


}
