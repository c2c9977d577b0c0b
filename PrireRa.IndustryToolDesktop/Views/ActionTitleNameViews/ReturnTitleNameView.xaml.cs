/*
 * User control with no code beyond the constructor, which calls InitializeComponent to turn the
 * matching XAML into this control's element tree.
 */
using System.Runtime.CompilerServices;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views.ActionTitleNameViews
{
    /// <summary>
    /// ReturnTitleNameView.xaml 的交互逻辑
    /// </summary>
    public partial class ReturnTitleNameView : UserControl
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ReturnTitleNameView()
        {
            InitializeComponent();
        }
    }
}
