/*
 * User control with everything declared in XAML; the constructor calls InitializeComponent, and
 * named elements exist only after that call returns.
 */
using System.Runtime.CompilerServices;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views.ActionTitleNameViews
{
    /// <summary>
    /// LandTitleNameView.xaml 的交互逻辑
    /// </summary>
    public partial class LandTitleNameView : UserControl
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public LandTitleNameView()
        {
            InitializeComponent();
        }
    }
}
