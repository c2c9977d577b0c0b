/*
 * Code-behind for a user control that loads its markup; its text-box focus handler has an empty
 * body, so gaining focus triggers nothing here.
 */
using System.Windows.Controls;
using PrireRa.IndustryToolDesktop.Helpers;

namespace PrireRa.IndustryToolDesktop.Views.ActionParamViews
{
    /// <summary>
    /// TurnActionParamView.xaml 的交互逻辑
    /// </summary>
    public partial class TurnActionParamView : UserControl
    {
        public TurnActionParamView()
        {
            // Builds the element tree and connects the markup's event handlers.
            InitializeComponent();
        }

        /// <summary>
        /// 获取到文本框网络的焦点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBox_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
        }
    }
}
