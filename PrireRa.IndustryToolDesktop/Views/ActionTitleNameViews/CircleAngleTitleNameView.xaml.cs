/*
 * User control whose whole layout and content come from its paired XAML, since the constructor
 * does nothing but call InitializeComponent to build it.
 */
using System.Runtime.CompilerServices;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views.ActionTitleNameViews
{
    /// <summary>
    /// CircleAngleTitleNameView.xaml 的交互逻辑
    /// </summary>
    public partial class CircleAngleTitleNameView : UserControl
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CircleAngleTitleNameView()
        {
            InitializeComponent();
        }
    }
}
