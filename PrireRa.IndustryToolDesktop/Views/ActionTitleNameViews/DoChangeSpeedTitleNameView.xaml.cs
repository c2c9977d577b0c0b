/*
 * User control defined entirely by its XAML; the constructor only runs InitializeComponent, which
 * creates the markup's elements and wires any handlers it names.
 */
using System.Runtime.CompilerServices;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views.ActionTitleNameViews
{
    /// <summary>
    /// DoChangeSpeedTitleNameView.xaml 的交互逻辑
    /// </summary>
    public partial class DoChangeSpeedTitleNameView : UserControl
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DoChangeSpeedTitleNameView()
        {
            InitializeComponent();
        }
    }
}
