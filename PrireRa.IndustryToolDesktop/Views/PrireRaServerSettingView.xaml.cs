/*
 * Settings control code-behind whose only logic shows the on-screen keyboard when a text box takes
 * focus.
 */
using PrireRa.IndustryToolDesktop.Helpers;
using System.Windows;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// PrireRaServerSettingView.xaml 的交互逻辑
    /// </summary>
    public partial class PrireRaServerSettingView : UserControl
    {
        public PrireRaServerSettingView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs on every focus, so the keyboard comes back each time a field is entered again.
        /// </summary>
        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            //直接输出虚拟键盘
            TapTipHelper.ShowVirtualKeyBoard();
        }
    }
}
