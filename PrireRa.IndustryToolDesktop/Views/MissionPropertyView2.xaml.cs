/*
 * Code-behind for MissionPropertyView2, which hides BottomTipView once its ScrollViewer reaches
 * the bottom and shows it again otherwise.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// MissionPropertyView2.xaml 的交互逻辑
    /// </summary>
    public partial class MissionPropertyView2 : UserControl
    {
        public MissionPropertyView2()
        {
            InitializeComponent();
        }

        private void ScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            var verticalOffset = e.VerticalOffset;//垂直滚动偏移量
            var h = e.ViewportHeight;

          
            // The remaining scroll distance is ExtentHeight minus (offset plus viewport), with a
            // 0.1 tolerance for rounding. For example, extent 500, viewport 200 and offset 299.95
            // leave 0.05, so the tip hides. Content that fits without scrolling gives zero or less
            // and also hides it.
            if ((e.ExtentHeight - (verticalOffset + h)) <= 0.1)
            {
                //代表滚动到底啦
                this.BottomTipView.Visibility = Visibility.Hidden;
            }
            else
            {
                //没有滚动到底
                this.BottomTipView.Visibility = Visibility.Visible;
            }
        }
    }
}
