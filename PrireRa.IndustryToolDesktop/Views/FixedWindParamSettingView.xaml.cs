/*
 * Code-behind for a settings panel that hands each loaded TextBox to a FlightControlViewModel2
 * DataContext and stops touch-scroll boundary feedback from moving the window.
 */
using PrireRa.IndustryToolDesktop.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// FixedWindParamSettingView.xaml 的交互逻辑
    /// </summary>
    public partial class FixedWindParamSettingView : UserControl
    {
        public FixedWindParamSettingView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The hand-off waits until ApplicationIdle, so DataContext is read only once loading and
        /// binding work has finished.
        /// </summary>
        private void TextBox_Loaded(object sender, RoutedEventArgs e)
        {
            (sender as TextBox).Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, new Action(() =>
            {
                var parent = this.DataContext as FlightControlViewModel2;
                // Any other DataContext type, or none, leaves the view model untouched.
                if (parent != null)
                {
                    parent.TransferFocusTextBox = sender as TextBox;
                }
            }));
        }

        private void ScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            // Marking the event handled stops WPF's default touch behaviour of shifting the whole
            // window when scrolling hits an edge.
            e.Handled = true;
        }
    }
}
