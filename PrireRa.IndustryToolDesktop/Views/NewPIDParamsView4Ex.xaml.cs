/*
 * WPF code-behind with no behavior of its own; the constructor loads the XAML content.
 */
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// NewPIDParamsView4Ex.xaml 的交互逻辑
    /// </summary>
    public partial class NewPIDParamsView4Ex : UserControl
    {
        public NewPIDParamsView4Ex()
        {
            this.InitializeComponent();
        }
    }
}
