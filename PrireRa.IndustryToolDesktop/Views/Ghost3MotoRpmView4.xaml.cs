/*
 * Code-behind for a WPF user control whose constructor only loads the control's XAML layout.
 */
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// Ghost3MotoRpmView4.xaml 的交互逻辑
    /// </summary>
    public partial class Ghost3MotoRpmView4 : UserControl
    {
        public Ghost3MotoRpmView4()
        {
            InitializeComponent();
        }
    }
}
