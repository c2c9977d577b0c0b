/*
 * Code-behind for a control defined wholly in XAML; the constructor only loads that markup.
 */
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// SliderForPTZCameraControlView4.xaml 的交互逻辑
    /// </summary>
    public partial class SliderForPTZCameraControlView4 : UserControl
    {
        public SliderForPTZCameraControlView4()
        {
            InitializeComponent();
        }
    }
}
