/*
 * User control that is a thin shell around its XAML, because the constructor only calls
 * InitializeComponent to load the declared elements and bindings.
 */
using System.Runtime.CompilerServices;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views.ActionTitleNameViews
{
    /// <summary>
    /// InnerGoToTitleNameView.xaml 的交互逻辑
    /// </summary>
    public partial class InnerGoToTitleNameView : UserControl
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public InnerGoToTitleNameView()
        {
            InitializeComponent();
        }
    }
}
