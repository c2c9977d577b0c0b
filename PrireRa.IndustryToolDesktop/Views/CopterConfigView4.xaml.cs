/*
 * The constructor loads the copter configuration control's XAML through InitializeComponent, and
 * the code-behind adds no other behaviour.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;


namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// CopterConfigView4.xaml 的交互逻辑
    /// </summary>
    public partial class CopterConfigView4 : UserControl
    {
        public CopterConfigView4()
        {
            InitializeComponent();
        }
    }
}
