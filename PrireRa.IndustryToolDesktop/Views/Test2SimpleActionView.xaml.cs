using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// Test2SimpleActionView.xaml 的交互逻辑 (written: SimpleActionViewConverter names it, the first commit has no file for it)
    /// </summary>
    public partial class Test2SimpleActionView : UserControl
    {
        public Test2SimpleActionView()
        {
            InitializeComponent();
        }
    }
}
