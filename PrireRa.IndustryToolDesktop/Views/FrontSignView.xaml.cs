/*
 * Code-behind for a WPF user control whose constructor only loads the control's XAML layout.
 */
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// FrontSignView.xaml 的交互逻辑
    /// </summary>
    public partial class FrontSignView : UserControl
    {
        public FrontSignView()
        {
            InitializeComponent();
        }
    }
}
