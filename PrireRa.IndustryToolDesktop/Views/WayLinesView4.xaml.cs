/*
 * Code-behind for a user control that does nothing beyond loading the layout declared in its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// WayLinesView4.xaml 的交互逻辑
    /// </summary>
    public partial class WayLinesView4 : UserControl
    {
        public WayLinesView4()
        {
            InitializeComponent();
        }
    }
}
