/*
 * User control with no state or handlers in code; the constructor just runs InitializeComponent,
 * so any change to its look belongs in the paired XAML.
 */
using System.Runtime.CompilerServices;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views.ActionTitleNameViews
{
    /// <summary>
    /// InnerCircleAngleTitleNameView.xaml 的交互逻辑
    /// </summary>
    public partial class InnerCircleAngleTitleNameView : UserControl
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public InnerCircleAngleTitleNameView()
        {
            InitializeComponent();
        }
    }
}
