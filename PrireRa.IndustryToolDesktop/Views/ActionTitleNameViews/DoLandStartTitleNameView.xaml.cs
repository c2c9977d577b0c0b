/*
 * User control whose element tree is built from its XAML by InitializeComponent, which is the only
 * work the constructor does before the control is shown.
 */
using System.Runtime.CompilerServices;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views.ActionTitleNameViews
{
    /// <summary>
    /// DoLandStartTitleNameView.xaml 的交互逻辑
    /// </summary>
    public partial class DoLandStartTitleNameView : UserControl
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DoLandStartTitleNameView()
        {
            InitializeComponent();
        }
    }
}
