/*
 * Draws an attitude indicator. Roll turns the axis of the gradient filling SkyBgEll, and pitch
 * moves its middle stops. The roll arc, its ticks and the pitch ladder are built once on canvases.
 * After that, later calls only rewrite the ladder labels, shift the middle canvas and rotate it.
 * Every dependency property here uses GestureChangedCallback, and OnRender repeats the same
 * sequence: roll first without the cycle, then pitch with it. _hasInitedBasicUI and
 * _labelCollectionForPitchTick link the one-time build to the later updates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// HUDDashView.xaml 的交互逻辑
    /// </summary>
    public partial class HUDDashView : UserControl
    {

        /// <summary>
        /// Comes from the "baseFontSize" resource, or 20 when FindResource throws. It sets label
        /// font size, width and offsets.
        /// </summary>
        private readonly double _fontSize;
        /// <summary>
        /// Becomes true once the arc, roll ticks and ladder exist. After that no shapes are
        /// rebuilt, so later changes to MaxRollAngle, RollTick or PitchTickCount do not change the
        /// drawn layout.
        /// </summary>
        private bool _hasInitedBasicUI;

        /// <summary>
        /// Holds the left ladder labels in creation order. Index 0 is the centre rung, odd indexes
        /// are rungs above and even indexes are rungs below. UpdatePitchTick relies on this order.
        /// </summary>
        private readonly List<FrameworkElement> _labelCollectionForPitchTick;

        public static readonly DependencyProperty YawAngleProperty = DependencyProperty.Register("YawAngle", typeof(double)  ,typeof(HUDDashView),new PropertyMetadata(0.0,GestureChangedCallback ));
        public static readonly DependencyProperty RollAngleProperty = DependencyProperty.Register("RollAngle",typeof(double),typeof(HUDDashView),new PropertyMetadata(0.0,GestureChangedCallback));
        /// <summary>
        /// Half-span in degrees of the roll arc on each side of vertical. The default is 45.
        /// </summary>
        public static readonly DependencyProperty MaxRollAngleProperty = DependencyProperty.Register("MaxRollAngle", typeof(double), typeof(HUDDashView), new PropertyMetadata(45.0, GestureChangedCallback));

        public static readonly DependencyProperty RollTickProperty = DependencyProperty.Register("RollTick",typeof(int),typeof(HUDDashView),new PropertyMetadata(15,GestureChangedCallback));
        public static readonly DependencyProperty PitchAngleProperty = DependencyProperty.Register("PitchAngle", typeof(double), typeof(HUDDashView), new PropertyMetadata(0.0, GestureChangedCallback));
        /// <summary>
        /// Degrees between ladder rungs. It must be non-zero, because DrawRollPitchCycle divides by
        /// it as an int.
        /// </summary>
        public static readonly DependencyProperty PitchTickProperty = DependencyProperty.Register("PitchTick", typeof(int), typeof(HUDDashView), new PropertyMetadata(5, GestureChangedCallback));
        /// <summary>
        /// Rungs per side counting the centre, so 2*PitchTickCount-1 rungs in all. The default of 6
        /// gives 11.
        /// </summary>
        public static readonly DependencyProperty PitchTickCountProperty = DependencyProperty.Register("PitchTickCount", typeof(int), typeof(HUDDashView), new PropertyMetadata(6, GestureChangedCallback));

        public double YawAngle
        {
            get { return (double)GetValue(YawAngleProperty); }
            set { SetValue(YawAngleProperty, value); }
        }
        public double RollAngle
        {
            get { return (double)GetValue(RollAngleProperty); }
            set { SetValue(RollAngleProperty, value); }
        }
        public double MaxRollAngle
        {
            get { return (double)GetValue(MaxRollAngleProperty); }
            set { SetValue(MaxRollAngleProperty, value); }
        }

        public int RollTick
        {
            get { return (int)GetValue(RollTickProperty); }
            set { SetValue(RollTickProperty, value); }
        }

        public double PitchAngle
        {
            get { return (double)GetValue(PitchAngleProperty); }
            set { SetValue(PitchAngleProperty, value); }
        }
        public int PitchTick
        {
            get { return (int)GetValue(PitchTickProperty); }
            set { SetValue(PitchTickProperty, value); }
        }
        public int PitchTickCount
        {
            get { return (int)GetValue(PitchTickCountProperty); }
            set { SetValue(PitchTickCountProperty, value); }
        }

        public HUDDashView()
        {
            _labelCollectionForPitchTick = new List<FrameworkElement>();
            this.InitializeComponent();
            try
            {
                _fontSize = (double)this.FindResource("baseFontSize");
            }
            catch
            {
                _fontSize = 20;
            }
        }

        /// <summary>
        /// Does nothing until SkyBgEll has a non-zero size. The Fill must be a LinearGradientBrush
        /// or the cast throws.
        /// </summary>
        protected virtual void RedrawRoll(bool bDrawRollPitchCycle = true)
        {
            if (SkyBgEll.ActualHeight == 0 || SkyBgEll.ActualWidth == 0)
            {
                return;
            }
            LinearGradientBrush brush = (LinearGradientBrush)(SkyBgEll.Fill);
            // The % keeps the sign, so the result is in (-2π, 2π). The two checks below fold it
            // into [-π, π].
            double rollAngle = RollAngle % 360.0 * Math.PI / 180;
            if (rollAngle > Math.PI)
            {
                rollAngle = rollAngle - 2 * Math.PI;
            }
            if (rollAngle < -Math.PI)
            {
                rollAngle = 2 * Math.PI + rollAngle;
            }
            // th is the angle between vertical and the ellipse's corner diagonal. It decides which
            // bounding-box edge the gradient's start point falls on: top, bottom, left or right.
            double th = Math.Atan(SkyBgEll.ActualWidth / SkyBgEll.ActualHeight);

            double x = 0;
            double y = 0;

            // Example with W=H=200, so th=45°, and a roll of 30°: x = 100 - 100·tan30 ≈ 42.3, y =
            // 0, and the end point is (157.7, 200). At a roll of 0 the result is
            // (100,0)→(100,200), a vertical gradient with a level horizon.
            if (rollAngle >= -th && rollAngle <= th)
            {
                x = 0.5 * SkyBgEll.ActualWidth - 0.5 * SkyBgEll.ActualHeight * Math.Tan(rollAngle);
                y = 0;
            }
            else if (rollAngle >= Math.PI - th || rollAngle <= -Math.PI + th)
            {
                if (rollAngle > 0)
                {
                    x = 0.5 * SkyBgEll.ActualWidth - 0.5 * SkyBgEll.ActualHeight * Math.Tan(Math.PI - rollAngle);
                }
                else
                {
                    x = 0.5 * SkyBgEll.ActualWidth + 0.5 * SkyBgEll.ActualHeight * Math.Tan(Math.PI + rollAngle);
                }
                y = SkyBgEll.ActualHeight;
            }
            else if (rollAngle > th && rollAngle < Math.PI - th)
            {
                x = 0;
                y = 0.5 * SkyBgEll.ActualHeight - 0.5 * SkyBgEll.ActualWidth / Math.Tan(rollAngle);
            }
            else if (rollAngle > -Math.PI + th && rollAngle < -th)
            {
                x = SkyBgEll.ActualWidth;
                y = 0.5 * SkyBgEll.ActualHeight + 0.5 * SkyBgEll.ActualWidth / Math.Tan(rollAngle); ;
            }
            brush.StartPoint = new Point(x, y);
            // The end point mirrors the start point through the centre, so the gradient axis
            // always passes through the middle of the ellipse.
            brush.EndPoint = new Point(SkyBgEll.ActualWidth - x, SkyBgEll.ActualHeight - y);
            if (bDrawRollPitchCycle)
            {
                DrawRollPitchCycle();
            }
        }

        /// <summary>
        /// Unlike RedrawRoll, this has no zero-size check. The gradient needs at least three stops.
        /// </summary>
        protected virtual void RedrawPitch(bool bDrawRollPitchCycle = true)
        {
            LinearGradientBrush brush = (LinearGradientBrush)(SkyBgEll.Fill);
            double pitch = PitchAngle * Math.PI / 180;
            if (pitch > Math.PI / 4)
            {
                pitch = Math.PI / 4;
            }
            if (pitch < -Math.PI / 4)
            {
                pitch = -Math.PI / 4;
            }
            // Clamped to ±45°, tan maps pitch to an offset from 0 to 1. For example 0° gives 0.5,
            // 45° gives 1 and -45° gives 0. Stops 1 and 2 share this offset, which gives a hard
            // edge.
            double pos = 0.5 * (1 + Math.Tan(pitch));
            brush.GradientStops[1].Offset = pos;
            brush.GradientStops[2].Offset = pos;

            if (bDrawRollPitchCycle)
            {
                DrawRollPitchCycle();
            }
        }

        /// <summary>
        /// Draws a 6-unit tick at the top of a circle of radius cycleR centred on the canvas
        /// origin, rotated by angle degrees. CenterY = cycleR brings the pivot back from
        /// Top=-cycleR to the origin.
        /// </summary>
        private void DrawRollTick(double cycleR, double angle)
        {
            Line rollTickLine = new Line()
            {
                X1 = 0,
                X2 = 0,
                Y1 = 6,
                Y2 = 0,
                Stroke = new SolidColorBrush(Colors.White),
                StrokeThickness = 2
            };
            Canvas.SetTop(rollTickLine, -cycleR);
            RotateTransform tr = new RotateTransform()
            {
                Angle = angle,
                CenterX = 0,
                CenterY = cycleR
            };
            rollTickLine.RenderTransform = tr;
            Canvas_ViewPortRoll.Children.Add(rollTickLine);

            TextBlock rollTickText = new TextBlock()
            {
                Width = _fontSize * 1.5,
                TextAlignment = TextAlignment.Center,
                Text = Math.Abs(angle).ToString("f0"),
                Foreground = new SolidColorBrush(Colors.White),
                FontSize = _fontSize,
            };
            // The label sits 1.2 font sizes above the arc. Its pivot lands 0.2·_fontSize above the
            // origin. It shows |angle|, so ticks at -30 and 30 both read "30".
            Canvas.SetTop(rollTickText, -cycleR - _fontSize * 1.2);
            Canvas.SetLeft(rollTickText, -rollTickText.Width / 2);
            tr = new RotateTransform()
            {
                Angle = angle,
                CenterX = rollTickText.Width / 2,
                CenterY = cycleR + _fontSize,
            };
            rollTickText.RenderTransform = tr;
            Canvas_ViewPortRoll.Children.Add(rollTickText);
        }

        /// <summary>
        /// Draws a 40-unit rung centred on x=0 at a vertical offset, with a label on each side. The
        /// left label's right edge is at -45 and the right rectangle starts at +45.
        /// </summary>
        private void DrawPitchTick(double pitch, double offset)
        {
            Line pitchTickLine = new Line()
            {
                X1 = 0,
                X2 = 40,
                Y1 = 0,
                Y2 = 0,
                Stroke = new SolidColorBrush(Colors.White),
                StrokeThickness = 2
            };
            Canvas.SetLeft(pitchTickLine, -pitchTickLine.X2 / 2);
            Canvas.SetTop(pitchTickLine, offset);
            Canvas_ViewPortMiddle.Children.Add(pitchTickLine);

            TextBlock pitchTickText = new TextBlock()
            {

                Width = _fontSize * 2.5,
                TextAlignment = TextAlignment.Center,
                Text = pitch.ToString("f0"),
                Foreground = new SolidColorBrush(Colors.White),
                FontSize = _fontSize,
            };

            Rectangle rectangle = new Rectangle();
            // The right label is a rectangle painted with a VisualBrush of the left TextBlock.
            // Only the left TextBlock is stored, and text changes to it also appear on the right.
            VisualBrush vb = new VisualBrush(pitchTickText);
            vb.TileMode = TileMode.None;
            vb.Stretch = Stretch.None;
            rectangle.Fill = vb;
            rectangle.Width = pitchTickText.Width;
            rectangle.Height = _fontSize;

            Canvas.SetTop(pitchTickText, offset - _fontSize / 2);
            Canvas.SetLeft(pitchTickText, -pitchTickText.Width - pitchTickLine.X2 - 5);
            Canvas_ViewPortMiddle.Children.Add(pitchTickText);

            Canvas.SetTop(rectangle, offset - _fontSize / 2);
            Canvas.SetLeft(rectangle, pitchTickLine.X2 + 5);
            Canvas_ViewPortMiddle.Children.Add(rectangle);
            _labelCollectionForPitchTick.Add(pitchTickText);
        }

        /// <summary>
        /// Indexes past the stored labels are ignored. This covers calls made before the ladder
        /// exists.
        /// </summary>
        private void UpdatePitchTick(double pitch, int index)
        {
            if (_labelCollectionForPitchTick.Count > index)
            {
                (_labelCollectionForPitchTick[index] as TextBlock).Text = pitch.ToString();
            }
        }

        /// <summary>
        /// r = viewport width/2.5. pitch is PitchAngle truncated toward zero to a multiple of
        /// PitchTick. For example 12.7 with a tick of 5 gives 12/5·5 = 10.
        /// </summary>
        private void DrawRollPitchCycle()
        {
            double r = Grid_Virwport.ActualWidth / 2.5;
            int pitch = ((int)PitchAngle / PitchTick) * PitchTick;

            int pitchCount = PitchTickCount;
            int pitchTick = PitchTick;
            // The build branch runs at most once, the first time the control has a real non-zero
            // size.
            if ( !_hasInitedBasicUI && !double.IsNaN(this.ActualWidth) && !double.IsNaN(this.ActualHeight) && this.ActualWidth != 0 && this.ActualHeight != 0)
            {
                // The arc runs clockwise over the top from -MaxRollAngle to +MaxRollAngle. It
                // needs the large-arc flag when it spans more than 180° in total.
                bool bLargeArc = MaxRollAngle > 90 ? true : false;
                Point startPoint = new Point(-r * Math.Sin(MaxRollAngle * Math.PI / 180), -r * Math.Cos(MaxRollAngle * Math.PI / 180));
                Point endPoint = new Point(r * Math.Sin(MaxRollAngle * Math.PI / 180), -r * Math.Cos(MaxRollAngle * Math.PI / 180));
                // At 180 the start and end points would coincide and the arc would vanish. Nudging
                // them ±0.1 at the bottom draws an almost full circle.
                if (MaxRollAngle == 180)
                {
                    startPoint = new Point(-0.1, r);
                    endPoint = new Point(0.1, r);
                }
                ArcSegment seg = new ArcSegment()
                {
                    Point = endPoint,
                    Size = new Size(r, r),
                    RotationAngle = 0,
                    IsLargeArc = bLargeArc,
                    SweepDirection = SweepDirection.Clockwise,
                };
                PathGeometry ge = new PathGeometry();
                PathFigure figure = new PathFigure()
                {
                    StartPoint = startPoint,
                    Segments = new PathSegmentCollection() { seg },
                    IsClosed = false,
                };
                ge.Figures = new PathFigureCollection() { figure };
                Path p = new Path()
                {
                    Data = ge,
                    Stroke = new SolidColorBrush(Colors.White),
                    StrokeThickness = 2
                };

                // RollTick must be positive or the loop never ends. Ticks go at 0 and at
                // ±multiples up to MaxRollAngle.
                int rollTick = RollTick;
                DrawRollTick(r, 0);
                for (int i = rollTick; i <= MaxRollAngle; i += rollTick)
                {
                    // +180 and -180 are the same spot. The loop stops here, and a single tick is
                    // drawn after it when MaxRollAngle is exactly 180.
                    if (i == 180)
                    {
                        break;
                    }
                    DrawRollTick(r, i);
                    DrawRollTick(r, -i);
                }
                if (MaxRollAngle == 180)
                {
                    DrawRollTick(r, MaxRollAngle);
                }
                Canvas_ViewPortRoll.Children.Add(p);

                // Rungs are added centre, above, below, above and so on, which gives the index
                // order that UpdatePitchTick uses. For example r=100 and a count of 6 places rungs
                // every 16.7 units out to ±83.3.
                DrawPitchTick(pitch, 0);
                for (int i = 1; i < pitchCount; i++)
                {
                    DrawPitchTick(pitch + i * pitchTick, -r * i / pitchCount);
                    DrawPitchTick(pitch - i * pitchTick, r * i / pitchCount);
                }

                _hasInitedBasicUI = true;
            }
            else if (_labelCollectionForPitchTick.Any())
            {
                // For PitchAngle 12.5 and a tick of 5: firstIndex is 2 and the canvas moves down
                // by 2.5/5 of a step. Index 0 reads 10, index 1 reads 15 and index 2 reads 5.
                int firstIndex = (int)PitchAngle / pitchTick;
                double step = r / pitchCount;
                Canvas.SetTop(Canvas_ViewPortMiddle, ((PitchAngle % pitchTick) / pitchTick * step));
                UpdatePitchTick(firstIndex * pitchTick, 0);
                for (int i = 1; i < pitchCount; i++)
                {
                    UpdatePitchTick((firstIndex + i) * pitchTick, (i - 1) * 2 + 1);
                    UpdatePitchTick((firstIndex - i) * pitchTick, i * 2);
                }
            }
            // This runs on every call, so the ladder's transform angle tracks roll with the
            // opposite sign.
            Rtf_ViewPortMiddle.Angle = -RollAngle;

        }


        /// <summary>
        /// Only the pitch call draws the cycle, so DrawRollPitchCycle runs once per render.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            RedrawRoll(false);
            RedrawPitch(true);
        }

        /// <summary>
        /// A DependencyObject that is not an HUDDashView is ignored. For a view, roll is redrawn
        /// first without the cycle, and then the pitch redraw runs the cycle once.
        /// </summary>
        private static void GestureChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            HUDDashView view = d as HUDDashView;
            HUDDashView hud = d as HUDDashView;
            if (d is HUDDashView)
            {
                hud.RedrawRoll(false);
            }
            if (view == null)
            {
                return;
            }
            view.RedrawPitch(true);
        }
    }
}
