/*
 * WPF code-behind that loads the control's XAML and asks for the virtual keyboard whenever a text
 * box wired to it gains focus.
 */
using System.Windows;
using System.Windows.Controls;
using PrireRa.IndustryToolDesktop.Helpers;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// FavoriteWayPointManageView4.xaml 的交互逻辑
    /// </summary>
    public partial class FavoriteWayPointManageView4 : UserControl
    {
        public FavoriteWayPointManageView4()
        {
            this.InitializeComponent();
        }
        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Runs on every focus gain, so the keyboard is requested again each time.
            TapTipHelper.ShowVirtualKeyBoard();
        }
    }
}
