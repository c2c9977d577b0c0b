/*
 * Code-behind for the InBusyView user control; its constructor only loads the XAML layout through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// In_BusyView.xaml 的交互逻辑
    /// </summary>
    public partial class InBusyView : UserControl
    {
        public InBusyView()
        {
            InitializeComponent();
        }
    }
}
