using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PrireRa.IndustryToolDesktop.Helpers
{
    /// <summary>
    /// 为视图里的所有输入框注册获得焦点事件: 获得焦点时弹出虚拟键盘 (TapTipHelper)
    /// </summary>
    public static class TextBoxGotFocusRegisterHelper
    {
        public static void RegitsterTextBoxGotFocuseEvent(FrameworkElement element)
        {
            if (element is TextBox textBox)
            {
                textBox.GotFocus -= TextBox_GotFocus;
                textBox.GotFocus += TextBox_GotFocus;
            }
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                if (VisualTreeHelper.GetChild(element, i) is FrameworkElement child)
                {
                    RegitsterTextBoxGotFocuseEvent(child);
                }
            }
        }

        private static void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            TapTipHelper.ShowVirtualKeyBoard();
        }
    }
}
