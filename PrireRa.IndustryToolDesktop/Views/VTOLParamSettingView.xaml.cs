/*
 * Parameter settings view that hands a loaded TextBox to its FlightControlViewModel2 and swallows
 * touch boundary feedback from scrolling.
 */
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace PrireRa.IndustryToolDesktop.Views
{
    public partial class VTOLParamSettingView : UserControl
    {
        public VTOLParamSettingView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The assignment is queued at ApplicationIdle, so it runs after pending higher-priority
        /// dispatcher work. If several TextBoxes use this handler, the last queued action decides
        /// the stored TextBox.
        /// </summary>
        private void TextBox_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            (sender as TextBox).Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new System.Action(() =>
            {
                if (DataContext is ViewModel.FlightControlViewModel2 m)
                {
                    m.TransferFocusTextBox = sender as TextBox;
                }
            }));
        }

        /// <summary>
        /// Stops the window bouncing when touch panning passes the scroll end.
        /// </summary>
        private void ScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;
        }
    }
}
