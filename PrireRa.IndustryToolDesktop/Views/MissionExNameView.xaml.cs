/*
 * Code-behind for a user control that only loads its markup through InitializeComponent.
 */
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// MissionExNameView.xaml 的交互逻辑
    /// </summary>
    public partial class MissionExNameView : UserControl
    {
        public MissionExNameView()
        {
            InitializeComponent();
        }
    }
}
