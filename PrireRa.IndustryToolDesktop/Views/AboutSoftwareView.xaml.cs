using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// AboutSoftwareView.xaml 的交互逻辑
    /// </summary>
    public partial class AboutSoftwareView : UserControl
    {
        public AboutSoftwareView()
        {
            InitializeComponent();
        }
    }
}
