/*
 * Settings control code-behind with no logic; the constructor just loads the XAML layout.
 */
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// UCloudSettingView.xaml 的交互逻辑
    /// </summary>
    public partial class UCloudSettingView : UserControl
    {
        public UCloudSettingView()
        {
            InitializeComponent();
        }
    }
}
