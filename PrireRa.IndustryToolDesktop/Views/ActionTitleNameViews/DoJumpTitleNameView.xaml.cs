/*
 * User control with no logic of its own: the constructor calls InitializeComponent, so every
 * visible element is declared in the matching XAML.
 */
using System.Runtime.CompilerServices;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views.ActionTitleNameViews
{
    /// <summary>
    /// DoJumpTitleNameView.xaml 的交互逻辑
    /// </summary>
    public partial class DoJumpTitleNameView : UserControl
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DoJumpTitleNameView()
        {
            InitializeComponent();
        }
    }
}
