/*
 * Code-behind for a user control whose constructor only loads the layout declared in its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// WayLineItemView2.xaml 的交互逻辑
    /// </summary>
    public partial class WayLineItemView2 : UserControl
    {
        public WayLineItemView2()
        {
            InitializeComponent();
        }
    }
}
