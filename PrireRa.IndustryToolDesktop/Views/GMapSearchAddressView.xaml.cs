/*
 * Plain WPF code-behind: the constructor loads the XAML markup and nothing else runs here.
 */
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// GMapSearchAddressView.xaml 的交互逻辑
    /// </summary>
    public partial class GMapSearchAddressView : UserControl
    {
        public GMapSearchAddressView()
        {
            this.InitializeComponent();
        }
    }
}
