using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// PanoramicSimpleActionView.xaml 的交互逻辑 (written: SimpleActionViewConverter names it, the first commit has no file for it)
    /// </summary>
    public partial class PanoramicSimpleActionView : UserControl
    {
        public PanoramicSimpleActionView()
        {
            InitializeComponent();
        }
    }
}
