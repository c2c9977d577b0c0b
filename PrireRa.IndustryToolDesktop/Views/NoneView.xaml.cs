/*
 * Minimal WPF code-behind that only loads its XAML in the constructor.
 */
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// NoneView.xaml 的交互逻辑
    /// </summary>
    public partial class NoneView : UserControl
    {
        public NoneView()
        {
            this.InitializeComponent();
        }
    }
}
