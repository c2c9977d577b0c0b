/*
 * WPF code-behind that loads the control's XAML and handles touch boundary feedback from its
 * scroll viewer.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// PEPControlView.xaml 的交互逻辑
    /// </summary>
    public partial class PEPControlView : UserControl
    {
        public PEPControlView()
        {
            this.InitializeComponent();
        }

        private void ScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            // Marking it handled stops WPF from moving the window once panning hits a scroll end.
            e.Handled = true;
        }
    }
}
