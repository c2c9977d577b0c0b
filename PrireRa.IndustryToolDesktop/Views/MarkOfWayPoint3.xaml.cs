/*
 * Code-behind for the MarkOfWayPoint3 user control; its constructor only loads the XAML layout
 * through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// MarkOfWayPoint3.xaml 的交互逻辑
    /// </summary>
    public partial class MarkOfWayPoint3 : UserControl
    {
        public MarkOfWayPoint3()
        {
            InitializeComponent();
        }
    }
}
