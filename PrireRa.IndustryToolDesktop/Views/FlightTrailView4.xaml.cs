/*
 * Code-behind for a WPF user control that loads its XAML layout and handles one touch event.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// FlightTrailView4.xaml 的交互逻辑
    /// </summary>
    public partial class FlightTrailView4 : UserControl
    {
        public FlightTrailView4()
        {
            InitializeComponent();
        }

        private void ListBox_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            // Marking the event handled stops WPF from shifting the whole window when a touch pan
            // reaches the end of scrolling.
            e.Handled = true;
        }
    }
}
