/*
 * Code-behind for a user control whose constructor only loads the XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// IMUCalibrateView.xaml 的交互逻辑
    /// </summary>
    public partial class IMUCalibrateView : UserControl
    {
        public IMUCalibrateView()
        {
            InitializeComponent();
        }
    }
}
