/*
 * Code-behind for a view used as a sub-item of a way line; it only loads its XAML, with no logic
 * of its own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using System.Windows.Interop;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// SubItemInWayLineView4.xaml 的交互逻辑
    /// </summary>
    public partial class SubItemInWayLineView4 : UserControl
    {
        public SubItemInWayLineView4()
        {
            InitializeComponent();
        }
    }
}
