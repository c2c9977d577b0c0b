/*
 * Overlay that shows only while the map is stretched, driven by SwitchMapBetweenImageMvvmMsg
 * messages on the default MvvmLight messenger.
 */
using PrireRa.IndustryToolDesktop.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// ImageTransLoadingView.xaml 的交互逻辑
    /// </summary>
    public partial class ImageTransLoadingView : UserControl
    {
        public ImageTransLoadingView()
        {
            InitializeComponent();

            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<SwitchMapBetweenImageMvvmMsg>(this, OnSwitchMapBetweenImage);

            // Starts hidden until a message reports the map as stretched.
            this.Visibility = Visibility.Hidden;
        }


        /// <summary>
        /// Unregistering happens only when the garbage collector finalizes the control.
        /// </summary>
        ~ImageTransLoadingView()
        {
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Unregister(this);
        }

        private void OnSwitchMapBetweenImage(SwitchMapBetweenImageMvvmMsg msg)
        {
            // True IsMapStretch shows the overlay; false hides it.
            this.Visibility = (msg.IsMapStretch) ? Visibility.Visible : Visibility.Hidden;
        }
    }
}
