/*
 * Settings view that loads its markup and swallows touch boundary feedback from its scroll viewer.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace PrireRa.IndustryToolDesktop.Views
{
    public partial class PTZAsAllStatusSettingView : UserControl
    {
        public PTZAsAllStatusSettingView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Marking it handled stops the window from being dragged along when a touch pan reaches
        /// the scroll limit.
        /// </summary>
        private void ScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;
        }
    }
}
