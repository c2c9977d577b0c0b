/*
 * User control that holds no logic; the constructor runs InitializeComponent so the XAML-declared
 * elements are created before the control is placed in a window.
 */
using System.Runtime.CompilerServices;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views.ActionTitleNameViews
{
    /// <summary>
    /// VtLandTitleNameView.xaml 的交互逻辑
    /// </summary>
    public partial class VtLandTitleNameView : UserControl
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public VtLandTitleNameView()
        {
            InitializeComponent();
        }
    }
}
