/*
 * Code-behind for a user control that only loads its XAML markup.
 */
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views.ActionParamViews
{
    /// <summary>
    /// CircleAngleActionParamView.xaml 的交互逻辑
    /// </summary>
    public partial class CircleAngleActionParamView : UserControl
    {
        public CircleAngleActionParamView()
        {
            // Must run before any named element in the markup is touched.
            InitializeComponent();
        }

      
    }
}
