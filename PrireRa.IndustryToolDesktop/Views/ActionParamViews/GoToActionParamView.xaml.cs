using System.Windows.Controls;
using PrireRa.IndustryToolDesktop.Helpers;

namespace PrireRa.IndustryToolDesktop.Views.ActionParamViews
{
    /// <summary>
    /// GoToActionParamView.xaml 的交互逻辑
    /// </summary>
    public partial class GoToActionParamView : UserControl
    {
        public GoToActionParamView()
        {
            // Named controls from the XAML are usable only after this call.
            InitializeComponent();
        }

        /// <summary>
        /// 获取到文本框网络的焦点,弹出软键盘
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBox_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            // Runs on every focus gain, so moving back into a text box asks for the on-screen
            // keyboard again each time.
            TapTipHelper.ShowVirtualKeyBoard();
        }

        /// <summary>
        /// 失去文本框的焦点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBox_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
        }
    }
}
