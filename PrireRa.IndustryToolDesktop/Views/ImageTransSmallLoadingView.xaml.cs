/*
 * Smaller counterpart of ImageTransLoadingView with inverted logic: it is visible unless a
 * SwitchMapBetweenImageMvvmMsg reports the map as stretched.
 */
using PrireRa.IndustryToolDesktop.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// ImageTransSmallLoadingView.xaml 的交互逻辑
    /// </summary>
    public partial class ImageTransSmallLoadingView : UserControl
    {
        public ImageTransSmallLoadingView()
        {
            InitializeComponent();

            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<SwitchMapBetweenImageMvvmMsg>(this, OnSwitchMapBetweenImage);

            // Starts visible, the opposite of the large overlay's initial state.
            this.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Unregistration runs only during finalization by the garbage collector.
        /// </summary>
        ~ImageTransSmallLoadingView()
        {
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Unregister(this);
        }

        private void OnSwitchMapBetweenImage(SwitchMapBetweenImageMvvmMsg msg)
        {
            // Each message flips it against the large overlay, so exactly one shows.
            this.Visibility = (msg.IsMapStretch) ? Visibility.Hidden : Visibility.Visible;
        }
    }
}
