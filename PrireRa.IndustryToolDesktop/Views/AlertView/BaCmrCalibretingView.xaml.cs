/*
 * Code-behind for a calibration alert that keeps a media element playing and lets the user dismiss
 * its hosting dialog. Closing reports a negative dialog result to the code that opened the window.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views.AlertView
{
    /// <summary>
    /// BaCmrCalibretingView.xaml 的交互逻辑
    /// </summary>
    public partial class BaCmrCalibretingView
    {
        public BaCmrCalibretingView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// When playback ends, moves the media element's Position forward by one millisecond from
        /// where it stopped, so the element seeks again rather than staying at the end.
        /// </summary>
        private void MediaElement_MediaEnded(object sender, RoutedEventArgs e)
        {
            ((MediaElement) sender).Position += TimeSpan.FromMilliseconds(1d);
        }

        #region Event Handler
        
        /// <summary>
        /// Finds the window hosting this control, if there is one. Setting DialogResult is only
        /// allowed on a window opened with ShowDialog, and WPF throws otherwise.
        /// </summary>
        private void CloseWindowBtn_Click(object sender, RoutedEventArgs e)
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
