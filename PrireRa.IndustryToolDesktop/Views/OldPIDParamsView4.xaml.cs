/*
 * Code-behind whose only work is loading the control's XAML content in the constructor.
 */
using System.Windows;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// OldPIDParamsView4.xaml 的交互逻辑
    /// </summary>
    public partial class OldPIDParamsView4 : UserControl
    {
        public OldPIDParamsView4()
        {
            InitializeComponent();
        }
    }
}
