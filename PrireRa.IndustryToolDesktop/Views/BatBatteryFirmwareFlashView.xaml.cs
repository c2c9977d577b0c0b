/*
 * Code-behind for the battery firmware flash view; its close button closes whatever window
 * contains the control, and does nothing if there is none.
 */
using System.Windows;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// BatBatteryFirmwareFlashView.xaml 的交互逻辑
    /// </summary>
    public partial class BatBatteryFirmwareFlashView : UserControl
    {
        public BatBatteryFirmwareFlashView()
        {
            InitializeComponent();
        }

        private void CloseWindowBtn_Click(object sender, RoutedEventArgs e)
        {
            Window.GetWindow(this)?.Close();
        }
    }
}
