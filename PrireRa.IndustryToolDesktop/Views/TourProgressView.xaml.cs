/*
 * Tour progress control that turns a fraction into a vertical translation and two gradient stop
 * offsets, recomputed whenever ProgressValue changes.
 */
using System.Windows;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// 巡更进度
    /// </summary>
    public partial class TourProgressView : UserControl
    {
        public static readonly DependencyProperty ProgressValueProperty =
            DependencyProperty.Register("ProgressValue", typeof(double), typeof(TourProgressView), new PropertyMetadata(0.0, (s, e) =>
               {
                   // Skipped while ActualHeight is NaN, since the translation is scaled by it.
                   if (s is TourProgressView v && !double.IsNaN(v.ActualHeight))
                   {
                       //转换
                       var p = 1.0 - (double)e.NewValue;
                       v.TTF.Y = -v.ActualHeight * p;
                       var t = 1.0 - p;
                       v.GS2.Offset = t;
                       v.GS3.Offset = t;
                   }
               }));

        public double ProgressValue
        {
            get { return (double)GetValue(ProgressValueProperty); }
            set { SetValue(ProgressValueProperty, value); }
        }

        public TourProgressView()
        {
            InitializeComponent();
        }
    }
}
