/*
 * Loads this marker control's XAML through InitializeComponent in the constructor; the file adds
 * no other logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// DashMarkerView2.xaml 的交互逻辑
    /// </summary>
    public partial class DashMarkerView2 : UserControl
    {
        public DashMarkerView2()
        {
            InitializeComponent();
        }
    }
}
