/*
 * Two marker controls for a way's end point and start point, each with a PointWidth dependency
 * property. Changing PointWidth rescales the ScaleTf transform from the markup, so the marker's
 * drawn size follows the width. Both controls use the same base width of 12.
 */
using System.Windows;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{

    /// <summary>
    /// MarkOfWayEndPoint.xaml 的交互逻辑
    /// </summary>
    public partial class MarkOfWayEndPoint : UserControl
    {
        /// <summary>
        /// The default of 12 equals the divisor in the callback, so the default means a scale of 1.
        /// For example, 24 gives ScaleX = ScaleY = 2 and 6 gives 0.5.
        /// </summary>
        public static readonly DependencyProperty PointWidthProperty =
            DependencyProperty.Register(nameof(PointWidth), typeof(double), typeof(MarkOfWayEndPoint),
                new PropertyMetadata(12.0, (s, e) =>
                {
                    // WPF calls this only when the value changes, so until PointWidth is set,
                    // ScaleTf keeps its markup value. Both axes get the same factor to keep the
                    // shape's proportions.
                    if (s is MarkOfWayEndPoint v) v.ScaleTf.ScaleX = v.ScaleTf.ScaleY = (double)e.NewValue / 12.0;
                }));

        public double PointWidth
        {
            get { return (double)GetValue(PointWidthProperty); }
            set { SetValue(PointWidthProperty, value); }
        }

        public MarkOfWayEndPoint()
        {
            InitializeComponent();
        }
    }

    /// <summary>
    /// MarkOfWayStartPoint.xaml 的交互逻辑
    /// </summary>
    public partial class MarkOfWayStartPoint : UserControl
    {
        /// <summary>
        /// Same rule as the end-point marker: PointWidth divided by 12 is applied to both axes.
        /// </summary>
        public static readonly DependencyProperty PointWidthProperty =
            DependencyProperty.Register(nameof(PointWidth), typeof(double), typeof(MarkOfWayStartPoint),
                new PropertyMetadata(12.0, (s, e) =>
                {
                    if (s is MarkOfWayStartPoint v) v.ScaleTf.ScaleX = v.ScaleTf.ScaleY = (double)e.NewValue / 12.0;
                }));

        public double PointWidth
        {
            get { return (double)GetValue(PointWidthProperty); }
            set { SetValue(PointWidthProperty, value); }
        }

        public MarkOfWayStartPoint()
        {
            InitializeComponent();
        }
    }
}
