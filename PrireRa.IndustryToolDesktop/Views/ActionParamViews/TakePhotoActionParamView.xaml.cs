/*
 * Code-behind for a user control that only loads its XAML markup.
 */
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views.ActionParamViews
{
    /// <summary>
    /// TakePhotoActionParamView.xaml 的交互逻辑
    /// </summary>
    public partial class TakePhotoActionParamView : UserControl
    {
        public TakePhotoActionParamView()
        {
            // Must run before any named element in the markup is touched.
            InitializeComponent();
        }

      
    }
}
