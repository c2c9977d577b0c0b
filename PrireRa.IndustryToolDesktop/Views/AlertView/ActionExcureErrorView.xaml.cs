/*
 * Code-behind for an alert user control that only loads its markup in the constructor.
 */
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views.AlertView
{
    /// <summary>
    /// ActionExcureErrorView.xaml 的交互逻辑
    /// </summary>
    public partial class ActionExcureErrorView : UserControl
    {
        public ActionExcureErrorView()
        {
            InitializeComponent();
        }
    }
}
