using System.Windows;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// 电池固件刷写完成提示 (BatBatteryFirmwareFlashViewModel shows it in a WinCommon4)
    /// </summary>
    public partial class DoneTipForBatBatteryFlashView : UserControl
    {
        public DoneTipForBatBatteryFlashView()
        {
            InitializeComponent();
        }

        private void OKBtn_Click(object sender, RoutedEventArgs e)
        {
            Window.GetWindow(this)?.Close();
        }
    }
}
