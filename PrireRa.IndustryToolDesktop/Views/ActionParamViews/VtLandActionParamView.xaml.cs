/*
 * Code-behind for a parameter panel that loads its XAML layout and opens the on-screen keyboard
 * when a text box gains focus.
 */
using PrireRa.IndustryToolDesktop.Helpers;
using System.Windows.Controls;
using System.Windows;

namespace PrireRa.IndustryToolDesktop.Views.ActionParamViews
{
    public partial class VtLandActionParamView : UserControl
    {
        public VtLandActionParamView()
        {
            this.InitializeComponent();
        }

        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            //显示小键盘
            TapTipHelper.ShowVirtualKeyBoard();
        }
    }
}
