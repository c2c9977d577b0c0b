using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// EasyMultiPointSimpleActionView.xaml 的交互逻辑 (written: SimpleActionViewConverter names it, the first commit has no file for it)
    /// </summary>
    public partial class EasyMultiPointSimpleActionView : UserControl
    {
        public EasyMultiPointSimpleActionView()
        {
            InitializeComponent();
        }
    }
}
