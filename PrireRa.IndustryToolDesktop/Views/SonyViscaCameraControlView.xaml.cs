/*
 * Code-behind for a WPF user control that only loads its XAML markup.
 */
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// SonyViscaCameraControlView.xaml 的交互逻辑
    /// </summary>
    public partial class SonyViscaCameraControlView : UserControl
    {
        public SonyViscaCameraControlView()
        {
            // Anything touching named XAML elements must come after this call.
            this.InitializeComponent();
        }
    }
}
