/*
 * Code-behind for a WPF user control that only loads its XAML content in the constructor, with no
 * logic of its own.
 */
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// CoptersAutoReconnectView.xaml 的交互逻辑
    /// </summary>
    public partial class CoptersAutoReconnectView : UserControl
    {
        public CoptersAutoReconnectView()
        {
            InitializeComponent();
        }
    }
}
