/*
 * Waypoint progress control whose code-behind only loads its XAML. Display and behaviour come from
 * the markup and its bindings.
 */
using PrireRa.IndustryToolDesktop.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views.FlightControlViews
{
    /// <summary>
    /// WaypointProgress.xaml 的交互逻辑
    /// </summary>
    public partial class WaypointProgress : UserControl
    {
        public WaypointProgress()
        {
            InitializeComponent();
        }
    }
}
