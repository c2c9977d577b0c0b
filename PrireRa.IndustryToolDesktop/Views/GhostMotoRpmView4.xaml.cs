/*
 * Code-behind for a WPF user control whose constructor only loads the control's XAML layout.
 */
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// GhostMotoRpmView4.xaml 的交互逻辑
    /// </summary>
    public partial class GhostMotoRpmView4 : UserControl
    {
        public GhostMotoRpmView4()
        {
            InitializeComponent();
        }
    }
}
