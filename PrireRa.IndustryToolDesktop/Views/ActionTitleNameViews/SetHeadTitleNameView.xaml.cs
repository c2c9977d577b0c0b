/*
 * User control with no fields or handlers in code; InitializeComponent in the constructor loads
 * the XAML that supplies all of its visible content.
 */
using System.Runtime.CompilerServices;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views.ActionTitleNameViews
{
    /// <summary>
    /// SetHeadTitleNameView.xaml 的交互逻辑
    /// </summary>
    public partial class SetHeadTitleNameView : UserControl
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SetHeadTitleNameView()
        {
            InitializeComponent();
        }
    }
}
