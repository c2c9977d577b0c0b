/*
 * Draws a ring-shaped sector, a band of given thickness, into the Path member by mapping the value
 * span from StartValue to EndValue onto the angle span between MinAngle and MaxAngle. Each
 * property change except Background calls UpdateShape, which rebuilds the geometry from scratch;
 * Diameter does so only when positive and also sets Width and Height. Background is copied
 * straight onto Path.Fill. All numeric properties default to NaN, so nothing is drawn until each
 * one is set, Diameter is positive and MaxValue exceeds MinValue. GetCirclePoint turns an angle
 * and radius into a point, with 0 degrees at the top and angles growing clockwise on screen.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Media;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// FanShape.xaml 的交互逻辑
    /// </summary>
    [SuppressMessage("ReSharper", "UnusedMember.Local")]
    [SuppressMessage("ReSharper", "RedundantCheckBeforeAssignment")]
    [SuppressMessage("ReSharper", "RedundantArgumentDefaultValue")]
    public partial class FanShape
    {
        /// <summary>
        /// Angle in degrees that MinValue maps to; 0 points straight up and positive angles turn
        /// clockwise, following GetCirclePoint. The NaN default keeps the shape undrawn until this
        /// is set.
        /// </summary>
        public static readonly DependencyProperty MinAngleProperty = DependencyProperty.Register("MinAngle", typeof(double), typeof(FanShape), new PropertyMetadata(double.NaN, (s, e) =>
        {
            if (s is FanShape fan)
            {
                fan.UpdateShape();
            }
        }));
        public double MinAngle
        {
            get => (double)GetValue(MinAngleProperty);
            set => SetValue(MinAngleProperty, value);
        }
        /// <summary>
        /// Angle in degrees that MaxValue maps to; UpdateShape clamps mapped angles to lie between
        /// MinAngle and MaxAngle.
        /// </summary>
        public static readonly DependencyProperty MaxAngleProperty = DependencyProperty.Register("MaxAngle", typeof(double), typeof(FanShape), new PropertyMetadata(double.NaN, (s, e) =>
        {
            if (s is FanShape fan)
            {
                fan.UpdateShape();
            }
        }));
        public double MaxAngle
        {
            get => (double)GetValue(MaxAngleProperty);
            set => SetValue(MaxAngleProperty, value);
        }
        /// <summary>
        /// Width of the band, measured inward from the outer edge; the inner radius is Diameter / 2
        /// - Thickness, so a Thickness equal to the radius gives a solid wedge.
        /// </summary>
        public static readonly DependencyProperty ThicknessProperty = DependencyProperty.Register("Thickness", typeof(double), typeof(FanShape), new PropertyMetadata(double.NaN, (s, e) =>
        {
            if (s is FanShape fan)
            {
                fan.UpdateShape();
            }
        }));
        public double Thickness
        {
            get => (double)GetValue(ThicknessProperty);
            set => SetValue(ThicknessProperty, value);
        }
        /// <summary>
        /// Fill brush of the sector; it goes straight onto Path.Fill without rebuilding the
        /// geometry.
        /// </summary>
        public static readonly DependencyProperty BackgroundProperty = DependencyProperty.Register("Background", typeof(Brush), typeof(FanShape), new PropertyMetadata(null, (s, e) =>
        {
            if (s is FanShape fan)
            {
                fan.Path.Fill = e.NewValue as Brush;
            }
        }));
        public Brush Background
        {
            get => (Brush)GetValue(BackgroundProperty);
            set => SetValue(BackgroundProperty, value);
        }
        /// <summary>
        /// Outer diameter; a positive value also sets Width and Height to it so the control is
        /// square, while zero, negative or NaN values leave size and geometry unchanged.
        /// </summary>
        public static readonly DependencyProperty DiameterProperty = DependencyProperty.Register("Diameter", typeof(double), typeof(FanShape), new PropertyMetadata(double.NaN, (s, e) =>
        {
            if (s is FanShape fan)
            {
                double diameter = (double)e.NewValue;
                if (diameter > 0)
                {
                    fan.Width = diameter;
                    fan.Height = diameter;
                    fan.UpdateShape();
                }
            }
        }));
        public double Diameter
        {
            get => (double)GetValue(DiameterProperty);
            set => SetValue(DiameterProperty, value);
        }
        /// <summary>
        /// Value that maps to MaxAngle; UpdateShape draws nothing unless MaxValue - MinValue is
        /// positive.
        /// </summary>
        public static readonly DependencyProperty MaxValueProperty = DependencyProperty.Register("MaxValue", typeof(double), typeof(FanShape), new PropertyMetadata(double.NaN, (s, e) =>
        {
            if (s is FanShape fan)
            {
                fan.UpdateShape();
            }
        }));
        public double MaxValue
        {
            get => (double)GetValue(MaxValueProperty);
            set => SetValue(MaxValueProperty, value);
        }

        /// <summary>
        /// Value that maps to MinAngle.
        /// </summary>
        public static readonly DependencyProperty MinValueProperty = DependencyProperty.Register("MinValue", typeof(double), typeof(FanShape), new PropertyMetadata(double.NaN, (s, e) =>
        {
            if (s is FanShape fan)
            {
                fan.UpdateShape();
            }
        }));
        public double MinValue
        {
            get => (double)GetValue(MinValueProperty);
            set => SetValue(MinValueProperty, value);
        }
        /// <summary>
        /// Value where the drawn band begins, turned into an angle by linear interpolation between
        /// MinValue and MaxValue.
        /// </summary>
        public static readonly DependencyProperty StartValueProperty = DependencyProperty.Register("StartValue", typeof(double), typeof(FanShape), new PropertyMetadata(double.NaN, (s, e) =>
        {
            if (s is FanShape fan)
            {
                fan.UpdateShape();
            }
        }));
        public double StartValue
        {
            get => (double)GetValue(StartValueProperty);
            set => SetValue(StartValueProperty, value);
        }
        /// <summary>
        /// Value where the drawn band ends, mapped the same way as StartValue.
        /// </summary>
        public static readonly DependencyProperty EndValueProperty = DependencyProperty.Register("EndValue", typeof(double), typeof(FanShape), new PropertyMetadata(double.NaN, (s, e) =>
        {
            if (s is FanShape fan)
            {
                fan.UpdateShape();
            }
        }));
        public double EndValue
        {
            get => (double)GetValue(EndValueProperty);
            set => SetValue(EndValueProperty, value);
        }
        /// <summary>
        /// When true, both computed angles are negated and both sweep directions swap, mirroring
        /// the band left to right about the vertical axis.
        /// </summary>
        public static readonly DependencyProperty IsInverseProperty = DependencyProperty.Register("IsInverse", typeof(bool), typeof(FanShape), new PropertyMetadata(false, (s, e) =>
        {
            if (s is FanShape fan)
            {
                fan.UpdateShape();
            }
        }));
        public bool IsInverse
        {
            get => (bool)GetValue(IsInverseProperty);
            set => SetValue(IsInverseProperty, value);
        }
        public FanShape()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Rebuilds Path.Data from the current property values; when any guard fails it returns
        /// early and the previously drawn geometry stays on screen.
        /// </summary>
        private void UpdateShape()
        {
            // Every numeric input must be set, Diameter must be positive and the value range
            // non-empty; otherwise the division below would be by zero or the points would be NaN.
            if (!double.IsNaN(MinAngle) && !double.IsNaN(MaxAngle) && !double.IsNaN(Thickness) && !double.IsNaN(Diameter) && Diameter > 0 &&
                !double.IsNaN(Diameter) && !double.IsNaN(MaxValue) && !double.IsNaN(MinValue) && !double.IsNaN(StartValue) &&
                !double.IsNaN(EndValue) && MaxValue - MinValue > 0)
            {
                double value_diff = MaxValue - MinValue;
                // Linear map from value to angle: with MinValue 0, MaxValue 100, MinAngle -120 and
                // MaxAngle 120, a StartValue of 25 gives 25 / 100 * 240 - 120 = -60 degrees.
                double startAngle = (StartValue - MinValue) / value_diff * (MaxAngle - MinAngle) + MinAngle;
                double endAngle = (EndValue - MinValue) / value_diff * (MaxAngle - MinAngle) + MinAngle;
                // Values outside the MinValue to MaxValue range are pinned to the angle limits; in
                // the example above, an EndValue of 150 maps to 240 and is cut to 120.
                if (startAngle < MinAngle)
                {
                    startAngle = MinAngle;
                }
                else if (startAngle >= MaxAngle)
                {
                    startAngle = MaxAngle;
                }
                if (endAngle < MinAngle)
                {
                    endAngle = MinAngle;
                }
                else if (endAngle >= MaxAngle)
                {
                    endAngle = MaxAngle;
                }

                // Negating after clamping mirrors the band, so -60 and 120 become 60 and -120.
                startAngle *= IsInverse ? -1 : 1;
                endAngle *= IsInverse ? -1 : 1;

                // Points are built around the origin, so coordinates run from -r to r on each
                // axis.
                double r = Diameter / 2;
                Point circle_center = new Point(0, 0);

                // 创建指定起止角度和半径的扇形
                PathGeometry pg = new PathGeometry();
                // IsClosed makes the outline a closed figure so the fill covers the whole band.
                PathFigure pf = new PathFigure
                {
                    IsClosed = true
                };
                // The outline starts on the outer circle at startAngle, runs radially in to the
                // inner circle, follows the inner arc to endAngle, goes back out to the outer
                // circle and follows the outer arc back to the start point.
                var startPoint = GetCirclePoint(circle_center, r, startAngle);
                pf.StartPoint = startPoint;
                double innerR = r - Thickness;
                var pt1 = GetCirclePoint(circle_center, innerR, startAngle);
                pf.Segments.Add(new LineSegment
                {
                    Point = pt1
                });
                var pt2 = GetCirclePoint(circle_center, innerR, endAngle);
                // The inner arc runs clockwise from startAngle to endAngle, or counterclockwise
                // when mirrored. IsLargeArc is set when the span exceeds 180 degrees, so a
                // 240-degree band takes the long way round. IsStroked false leaves the arc
                // unstroked, so a Path stroke shows only on the radial edges.
                pf.Segments.Add(new ArcSegment
                {
                    Point = pt2,
                    Size = new Size(innerR, innerR),
                    RotationAngle = 0,
                    IsLargeArc = (IsInverse ? startAngle - endAngle : endAngle - startAngle) > 180,
                    SweepDirection = IsInverse ? SweepDirection.Counterclockwise : SweepDirection.Clockwise,
                    IsStroked = false,
                });
                var pt3 = GetCirclePoint(circle_center, r, endAngle);
                pf.Segments.Add(new LineSegment
                {
                    Point = pt3
                });
                var pt4 = GetCirclePoint(circle_center, r, startAngle);
                // The outer arc returns to the start point in the opposite direction, covering the
                // same angular span on radius r.
                pf.Segments.Add(new ArcSegment
                {
                    Point = pt4,
                    Size = new Size(r, r),
                    RotationAngle = 0,
                    IsLargeArc = (IsInverse ? startAngle - endAngle : endAngle - startAngle) > 180,
                    SweepDirection = IsInverse ? SweepDirection.Clockwise : SweepDirection.Counterclockwise,
                    IsStroked = false,
                });
                pg.Figures.Add(pf);
                // Each update assigns a fresh geometry rather than editing the old one.
                Path.Data = pg;
            }
        }

        // 计算指定圆心角度及半径位置的坐标
        private static Point GetCirclePoint(Point center, double radius, double angle)
        {
            // Rotating the downward vector (0, radius) by 180 + angle puts angle 0 at the top; an
            // angle of 90 gives (radius, 0) relative to center, which is directly to the right.
            Vector temp = new Vector(0, radius);
            Matrix m = new Matrix();
            m.Rotate(180 + angle);
            return temp * m + center;
        }
    }
}
