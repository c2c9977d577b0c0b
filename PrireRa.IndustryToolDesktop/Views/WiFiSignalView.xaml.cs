/*
 * Code-behind for the Wi-Fi signal view. It listens on the default MVVM Light messenger, and when
 * the allow-popup message arrives it turns on a dependency property that enables the disconnected
 * popup.
 */
using PrireRa.IndustryToolDesktop.ViewModel;
using GalaSoft.MvvmLight.Messaging;
using System.Windows;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// Interaction logic for WiFiSignalView.xaml
    /// </summary>
    public partial class WiFiSignalView : UserControl
    {
        public WiFiSignalView()
        {
            InitializeComponent();
            // The registration is tied to this instance, so every created view receives the
            // message on its own.
            Messenger.Default.Register<AllowToShowWifiDisconnectedPopupMvvmMsg>(this, OnAllowToShowWifiDisconnectedPopup);
        }

        private void OnAllowToShowWifiDisconnectedPopup(AllowToShowWifiDisconnectedPopupMvvmMsg e)
        {
            // Nothing in this class sets the flag back to false; it stays on once any message has
            // arrived.
            IsDisconnectedPopupEnabled = true;
        }

        public bool IsDisconnectedPopupEnabled
        {
            get { return (bool)GetValue(IsDisconnectedPopupEnabledProperty); }
            set { SetValue(IsDisconnectedPopupEnabledProperty, value); }
        }

        public static readonly DependencyProperty IsDisconnectedPopupEnabledProperty = DependencyProperty.Register(
            nameof(IsDisconnectedPopupEnabled), typeof(bool), typeof(WiFiSignalView), new PropertyMetadata(false));
    }
}
