/*
 * WPF code-behind with no behavior of its own; the constructor loads the XAML content.
 */
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// OldPIDParamsView4Ex.xaml 的交互逻辑
    /// </summary>
    public partial class OldPIDParamsView4Ex : UserControl
    {
        public OldPIDParamsView4Ex()
        {
            this.InitializeComponent();
        }
    }
}
