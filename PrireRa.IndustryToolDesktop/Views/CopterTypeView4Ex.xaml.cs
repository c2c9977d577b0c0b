/*
 * Code-behind for a WPF user control; everything it shows comes from its XAML, loaded in the
 * constructor.
 */
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// CopterTypeView4Ex.xaml 的交互逻辑
    /// </summary>
    public partial class CopterTypeView4Ex : UserControl
    {
        public CopterTypeView4Ex()
        {
            this.InitializeComponent();
        }
    }
}
