/*
 * Code-behind for a start window: pressing the left button on an image starts a window drag
 * through DragMove, and focusing a text box calls TapTipHelper.ShowVirtualKeyBoard.
 */
using System.Windows;
using System.Windows.Input;
using PrireRa.IndustryToolDesktop.Helpers;

namespace PrireRa.IndustryToolDesktop
{
    public partial class StartWin : Window
    {
        public StartWin()
        {
            InitializeComponent();
        }

        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            TapTipHelper.ShowVirtualKeyBoard();
        }
    }
}
