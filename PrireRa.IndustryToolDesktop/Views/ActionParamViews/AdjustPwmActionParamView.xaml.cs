/*
 * Code-behind for a user control that only loads its XAML markup.
 */
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views.ActionParamViews
{
    /// <summary>
    /// AdjustPwmActionParamView.xaml 的交互逻辑
    /// </summary>
    public partial class AdjustPwmActionParamView : UserControl
    {
        public AdjustPwmActionParamView()
        {
            // Must run before any named element in the markup is touched.
            InitializeComponent();
        }

      
    }
}
