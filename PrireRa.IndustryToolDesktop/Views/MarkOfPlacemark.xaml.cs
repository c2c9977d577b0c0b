/*
 * Code-behind for a WPF user control whose constructor only loads the XAML markup.
 */
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// MarkOfPlacemark.xaml 的交互逻辑
    /// </summary>
    public partial class MarkOfPlacemark : UserControl
    {
        public MarkOfPlacemark()
        {
            this.InitializeComponent();
        }

    }
}
