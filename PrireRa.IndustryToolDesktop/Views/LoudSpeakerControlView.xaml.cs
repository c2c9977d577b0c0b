/*
 * WPF code-behind that loads the control's XAML and handles scroll viewer boundary feedback during
 * touch panning.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// LoudSpeakerControlView.xaml 的交互逻辑
    /// </summary>
    public partial class LoudSpeakerControlView : UserControl
    {
        public LoudSpeakerControlView()
        {
            this.InitializeComponent();
        }

        private void ScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            // Handling the event stops WPF from shifting the whole window when touch panning
            // reaches a scroll end.
            e.Handled = true;
        }
    }
}
