/*
 * Code-behind for a WPF user control; its constructor only loads the XAML markup.
 */
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// MarkOfAddAnchor.xaml 的交互逻辑
    /// </summary>
    public partial class MarkOfAddAnchor : UserControl
    {
        public MarkOfAddAnchor()
        {
            this.InitializeComponent();
        }
    }
}
