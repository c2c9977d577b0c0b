/*
 * Code-behind for DeliverMotoRpmView4, whose constructor only loads its markup-defined content
 * through InitializeComponent.
 */
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// DeliverMotoRpmView4.xaml 的交互逻辑
    /// </summary>
    public partial class DeliverMotoRpmView4 : UserControl
    {
        public DeliverMotoRpmView4()
        {
            InitializeComponent();

        }
    }
}
