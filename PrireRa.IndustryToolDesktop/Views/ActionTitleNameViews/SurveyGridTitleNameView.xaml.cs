/*
 * User control whose layout lives only in XAML, because the constructor's single call to
 * InitializeComponent builds it and no other setup is done in code.
 */
using System.Runtime.CompilerServices;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views.ActionTitleNameViews
{
    /// <summary>
    /// SurveyGridTitleNameView.xaml 的交互逻辑
    /// </summary>
    public partial class SurveyGridTitleNameView : UserControl
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SurveyGridTitleNameView()
        {
            InitializeComponent();
        }
    }
}
