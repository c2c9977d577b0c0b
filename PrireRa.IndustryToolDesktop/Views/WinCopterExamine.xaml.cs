/*
 * Window that loads its XAML and, the first time it is loaded, applies a drop shadow through the
 * shared helper.
 */
using PrireRa.CommercialServices.Clients;
using PrireRa.CommercialServices.Clients.Interfaces;
using PrireRa.Copter.ClientSdk;
using PrireRa.IndustryToolDesktop.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// WinCopterExamine.xaml 的交互逻辑
    /// </summary>
    public partial class WinCopterExamine : Window
    {
        public WinCopterExamine()
        {
            InitializeComponent();
            this.Loaded += Win_Loaded;
        }



        private void Win_Loaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribing first makes the shadow apply only once, even if Loaded is raised
            // again.
            this.Loaded -= Win_Loaded;
            Helpers.DropShadowHelper.DropShadowToWindow(this);
        }

    }
}
