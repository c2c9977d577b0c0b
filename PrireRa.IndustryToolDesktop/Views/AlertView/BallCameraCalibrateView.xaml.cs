/*
 * Code-behind for a confirmation alert about ball camera calibration. Its two buttons close the
 * hosting dialog and report the choice through DialogResult: true to proceed, false to cancel.
 */
using System.Windows;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views.AlertView
{
    /// <summary>
    /// BallCameraCalibrateView.xaml 的交互逻辑
    /// </summary>
    public partial class BallCameraCalibrateView
    {
        public BallCameraCalibrateView()
        {
            InitializeComponent();
        }
        
        #region Event Handler

        /// <summary>
        /// Returns true from the ShowDialog call that opened the hosting window. The null check
        /// covers the case where the control is not placed in any window.
        /// </summary>
        private void BtnDo_Click(object sender, RoutedEventArgs e)
        {
            if (sender is UIElement uiElement)
            {
                var window = Window.GetWindow(uiElement);
                if (window != null)
                {
                    window.DialogResult = true;
                    window.Close();
                }
            }
        }

        /// <summary>
        /// Mirrors BtnDo_Click but reports false, so the caller can tell a cancel from a confirm.
        /// </summary>
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (sender is UIElement uiElement)
            {
                var window = Window.GetWindow(uiElement);
                if (window != null)
                {
                    window.DialogResult = false;
                    window.Close();
                }
            }
        }

        #endregion Event Handler
    }
}
