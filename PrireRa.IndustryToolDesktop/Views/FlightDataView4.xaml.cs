/*
 * Code-behind for a WPF user control whose constructor only loads the control's XAML layout.
 */
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// FlightDataView4.xaml 的交互逻辑
    /// </summary>
    public partial class FlightDataView4 : UserControl
    {
        public FlightDataView4()
        {
            InitializeComponent();
        }
    }
}
