/*
 * User control defined by its XAML alone, because InitializeComponent builds the declared elements
 * and the constructor does nothing else after that call.
 */
using System.Runtime.CompilerServices;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views.ActionTitleNameViews
{
    /// <summary>
    /// VtTakeOffTitleNameView.xaml 的交互逻辑
    /// </summary>
    public partial class VtTakeOffTitleNameView : UserControl
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public VtTakeOffTitleNameView()
        {
            InitializeComponent();
        }
    }
}
