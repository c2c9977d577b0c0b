/*
 * Code-behind for the marker control: its constructor loads the XAML through InitializeComponent
 * and does nothing more.
 */
using System.Windows;
using System.Windows.Controls;
namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// DashMarkerView.xaml 的交互逻辑
    /// </summary>
    public partial class DashMarkerView : UserControl
    {
        public DashMarkerView()
        {
            InitializeComponent();
        }
    }
}
