/*
 * Code-behind for a user control that only loads its markup and holds no logic of its own.
 */
using System.Windows.Controls;
namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// SlideToUnlockView.xaml 的交互逻辑
    /// </summary>
    public partial class SlideToUnlockView : UserControl
    {
        public SlideToUnlockView()
        {
            InitializeComponent();    
        }
    }
}
