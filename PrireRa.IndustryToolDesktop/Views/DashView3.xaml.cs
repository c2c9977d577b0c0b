/*
 * A dial gauge control that turns the rotate transform RTPointer so a pointer points at the angle
 * matching Value. Changes to the range, angle, radius or direction properties call UpdateMarkers,
 * which hands off to UpdatePointer, while changes to Value call UpdatePointer directly. Nothing
 * moves until MinValue, MaxValue, MinAngle and MaxAngle are all set to numbers and the range is
 * non-zero, so bindings can set them in any order. The Pointer property supplies the visual shown
 * as the pointer, placed into PointerContainer.
 */
using System.Windows;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// Interaction logic for DashView3.xaml
    /// </summary>
    public partial class DashView3 : UserControl
    {
        /// <summary>
        /// NaN is the default for the value range, the angles and the radius, and marks each as not
        /// yet set; UpdatePointer waits until the range ends and both angles are numbers.
        /// </summary>
        public static readonly DependencyProperty MinValueProperty =
            DependencyProperty.Register("MinValue", typeof(double), typeof(DashView3), new PropertyMetadata(double.NaN, (s, e) =>
            {
                var source = s as DashView3;
                if (source != null)
                {
                    source.UpdateMarkers();
                }
            }));

        public static readonly DependencyProperty MaxValueProperty =
            DependencyProperty.Register("MaxValue", typeof(double), typeof(DashView3), new PropertyMetadata(double.NaN, (s, e) =>
            {
                var source = s as DashView3;
                if (source != null)
                {
                    source.UpdateMarkers();
                }
            }));

        public static readonly DependencyProperty MinAngleProperty =
            DependencyProperty.Register("MinAngle", typeof(double), typeof(DashView3), new PropertyMetadata(double.NaN, (s, e) =>
            {
                var source = s as DashView3;
                if (source != null)
                {
                    source.UpdateMarkers();
                }
            }));

        public static readonly DependencyProperty MaxAngleProperty =
            DependencyProperty.Register("MaxAngle", typeof(double), typeof(DashView3), new PropertyMetadata(double.NaN, (s, e) =>
            {
                var source = s as DashView3;
                if (source != null)
                {
                    source.UpdateMarkers();
                }
            }));

        public static readonly DependencyProperty RadiusProperty =
            DependencyProperty.Register("Radius", typeof(double), typeof(DashView3), new PropertyMetadata(double.NaN, (s, e) =>
            {
                var source = s as DashView3;
                if (source != null)
                {
                    source.UpdateMarkers();
                }
            }));

        /// <summary>
        /// Unlike the other properties, a change here only moves the pointer, since the range and
        /// the angles are unchanged.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(double), typeof(DashView3), new PropertyMetadata(double.NaN, (s, e) =>
            {
                var source = s as DashView3;
                if (source != null)
                {
                    source.UpdatePointer();
                }
            }));

        /// <summary>
        /// When true, UpdatePointer negates the final angle, mirroring the sweep.
        /// </summary>
        public static readonly DependencyProperty IsInverseProperty =
            DependencyProperty.Register("IsInverse", typeof(bool), typeof(DashView3), new PropertyMetadata(false, (s, e) =>
            {
                var source = s as DashView3;
                if (source != null)
                {
                    source.UpdateMarkers();
                }
            }));

        /// <summary>
        /// Typed as object so any content, such as an element or a data object with a template, can
        /// serve as the pointer; a null value empties the container.
        /// </summary>
        public static readonly DependencyProperty PointerProperty =
           DependencyProperty.Register("Pointer", typeof(object), typeof(DashView3), new PropertyMetadata(null, (s, e) =>
           {
               var source = s as DashView3;
               if (source != null)
               {
                   source.PointerContainer.Content = e.NewValue;
               }
           }));

        public double MinValue
        {
            get { return (double)GetValue(MinValueProperty); }
            set { SetValue(MinValueProperty, value); }
        }

        public double MaxValue
        {
            get { return (double)GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }

        public double MinAngle
        {
            get { return (double)GetValue(MinAngleProperty); }
            set { SetValue(MinAngleProperty, value); }
        }

        public double MaxAngle
        {
            get { return (double)GetValue(MaxAngleProperty); }
            set { SetValue(MaxAngleProperty, value); }
        }

        public double Radius
        {
            get { return (double)GetValue(RadiusProperty); }
            set { SetValue(RadiusProperty, value); }
        }

        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public bool IsInverse
        {
            get { return (bool)GetValue(IsInverseProperty); }
            set { SetValue(IsInverseProperty, value); }
        }

        public object Pointer
        {
            get { return GetValue(PointerProperty); }
            set { SetValue(PointerProperty, value); }
        }

        public DashView3()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Applies the same readiness check as UpdatePointer and then delegates to it, so range or
        /// angle changes re-place the pointer for the current Value.
        /// </summary>
        private void UpdateMarkers()
        {
            // The MaxValue != MinValue test keeps the later division by the range from dividing by
            // zero.
            if (!double.IsNaN(this.MinAngle) && !double.IsNaN(this.MaxAngle) && !double.IsNaN(this.MinValue) && !double.IsNaN(this.MaxValue) && this.MaxValue != this.MinValue)
            {
                UpdatePointer();
            }
        }

        private void UpdatePointer()
        {
            if (!double.IsNaN(this.MinAngle) && !double.IsNaN(this.MaxAngle) && !double.IsNaN(this.MinValue) && !double.IsNaN(this.MaxValue) && this.MaxValue != this.MinValue)
            {
                var value = Value;
                // Clamping keeps the pointer between MinAngle and MaxAngle when Value falls
                // outside the range, e.g. 120 on a 0–100 dial is drawn as 100.
                if (value > this.MaxValue)
                {
                    value = this.MaxValue;
                }
                else if (value < this.MinValue)
                {
                    value = this.MinValue;
                }

                double range = this.MaxValue - this.MinValue;
                // Linear map from value to angle, e.g. range 0–100, angles -135 to 135, Value 25:
                // 25/100 × 270 − 135 = −67.5 degrees, or 67.5 when IsInverse is set.
                this.RTPointer.Angle = (((value - this.MinValue) / range) * (this.MaxAngle - this.MinAngle) + this.MinAngle) * (this.IsInverse ? -1 : 1);
            }
        }
    }
}
