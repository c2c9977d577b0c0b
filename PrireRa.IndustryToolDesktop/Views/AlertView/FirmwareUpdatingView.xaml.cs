/*
 * Code-behind for a firmware-updating alert that shows a media element and nudges its playback
 * position whenever the media ends.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views.AlertView
{
    /// <summary>
    /// FirmwareUpdatingView.xaml 的交互逻辑
    /// </summary>
    public partial class FirmwareUpdatingView
    {
        public FirmwareUpdatingView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// On MediaEnded, adds one millisecond to the current Position, which makes the element
        /// seek from the end point.
        /// </summary>
        private void MediaElement_MediaEnded(object sender, RoutedEventArgs e)
        {
            ((MediaElement) sender).Position += TimeSpan.FromMilliseconds(1d);
        }
    }
}
