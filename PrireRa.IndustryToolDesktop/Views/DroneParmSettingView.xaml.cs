using System.Windows;
using System.Windows.Controls;
using PrireRa.IndustryToolDesktop.Helpers;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// DroneParmSettingView.xaml: the main view's tab 3 (drone parameter presets); written, the repo has no view for
    /// DroneParmSettingViewModel
    /// </summary>
    public partial class DroneParmSettingView : UserControl
    {
        public DroneParmSettingView()
        {
            InitializeComponent();
        }

        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            TapTipHelper.ShowVirtualKeyBoard();
        }
    }
}
