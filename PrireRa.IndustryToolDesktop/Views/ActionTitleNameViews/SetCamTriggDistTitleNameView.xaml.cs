/*
 * User control whose content is built entirely from its XAML, since InitializeComponent is the
 * single call the constructor makes and nothing else is set here.
 */
using System.Runtime.CompilerServices;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views.ActionTitleNameViews
{
    /// <summary>
    /// SetCamTriggDistTitleNameView.xaml 的交互逻辑
    /// </summary>
    public partial class SetCamTriggDistTitleNameView : UserControl
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SetCamTriggDistTitleNameView()
        {
            InitializeComponent();
        }
    }
}
