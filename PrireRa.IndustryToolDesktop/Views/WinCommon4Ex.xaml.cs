/*
 * Window that hands itself to the drop-shadow helper once it has loaded, and unhooks its own load
 * and closing handlers when it begins to close.
 */
using PrireRa.IndustryToolDesktop.Helpers;
using System.Windows;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// Interaction logic for WinCommon4Ex.xaml
    /// </summary>
    public partial class WinCommon4Ex : Window
    {
        public WinCommon4Ex()
        {
            InitializeComponent();

            Loaded += WinCommon4Ex_Loaded;
            Closing += WinCommon4Ex_Closing;
        }

        private void WinCommon4Ex_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs after Loaded, so the window has been laid out; null is passed as the second
            // argument.
            DropShadowHelper.DropShadowToWindow(this, null);
        }

        private void WinCommon4Ex_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Unhooking both subscriptions here means neither handler runs again after closing
            // begins.
            Loaded -= WinCommon4Ex_Loaded;
            Closing -= WinCommon4Ex_Closing;
        }
    }
}
