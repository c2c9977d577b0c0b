/*
 * Window shown while registration is in progress. It derives from WinCommon4, closes from either
 * of two buttons, and can be dragged by a border.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views.AlertView
{
    /// <summary>
    /// RegisteringWin.xaml 的交互逻辑
    /// </summary>
    public partial class RegisteringWin : WinCommon4
    {
        public RegisteringWin()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Both close handlers just call Close, which sets no DialogResult.
        /// </summary>
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void CloseWindowBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Starts a window drag from the border. WPF's DragMove requires the left mouse button to
        /// be pressed when it is called.
        /// </summary>
        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
    }
}
