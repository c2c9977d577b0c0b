using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// 全部参数视图 (main window's tab, over FullParamsViewModel)
    /// </summary>
    public partial class FullParamsView : UserControl
    {
        public FullParamsView()
        {
            InitializeComponent();
        }
    }
}
