/*
 * Code-behind for a user control whose constructor only loads the layout defined in its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// MissionItemView4.xaml 的交互逻辑
    /// </summary>
    public partial class MissionItemView4 : UserControl
    {
        public MissionItemView4()
        {
            InitializeComponent();
        }
    }
}
