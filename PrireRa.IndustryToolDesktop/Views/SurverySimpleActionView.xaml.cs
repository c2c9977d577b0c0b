/*
 * Code-behind that just loads this view's markup; any behaviour comes from the XAML and its
 * bindings.
 */
using System.Windows;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// SurverySimpleActionView.xaml 的交互逻辑
    /// </summary>
    public partial class SurverySimpleActionView : UserControl
    {
        public SurverySimpleActionView()
        {
            InitializeComponent();
        }
    }
}
