using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Animation;

using GalaSoft.MvvmLight.Messaging;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// CopterListView4.xaml 的交互逻辑
    /// </summary>
    public partial class CopterListView4 : UserControl
    {
        public CopterListView4()
        {
            InitializeComponent();
        }
        private void ListBox_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;
        }
    }
}
