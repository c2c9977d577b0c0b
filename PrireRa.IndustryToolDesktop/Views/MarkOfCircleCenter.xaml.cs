/*
 * User control that re-raises an internal routed event as its own DeleteCommandExecuted event, so
 * outside code can subscribe to the control itself.
 */
using System.Windows;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// MarkOfCircleCenter.xaml 的交互逻辑
    /// </summary>
    public partial class MarkOfCircleCenter : UserControl
    {

        public MarkOfCircleCenter()
        {
            InitializeComponent();
        }

        public event RoutedEventHandler DeleteCommandExecuted;
        /// <summary>
        /// Forwards the original event args but makes this control the sender; if nothing is
        /// subscribed, nothing happens.
        /// </summary>
        private void DeleteCommandExecute(object sender, RoutedEventArgs e)
        {
            DeleteCommandExecuted?.Invoke(this, e);
        }
    }
}
