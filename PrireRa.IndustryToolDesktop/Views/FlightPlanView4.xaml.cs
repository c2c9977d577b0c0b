/*
 * Code-behind for a flight plan view. On its first Loaded event it hands itself to a helper that
 * registers focus handling on its text boxes, and on each selection change it forwards the list's
 * selected items to the view model's command.
 */
using System.Windows;
using System.Windows.Controls;
using PrireRa.IndustryToolDesktop.Helpers;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// FlightPlanView4.xaml 的交互逻辑
    /// </summary>
    public partial class FlightPlanView4 : UserControl
    {
        public FlightPlanView4()
        {
            InitializeComponent();
            this.Loaded += this.FlightPlanView4_Loaded;
        }

        private void FlightPlanView4_Loaded(object sender, RoutedEventArgs e)
        {
            // Detaching first makes the registration run only once, even if the control is loaded
            // again after being re-added to the tree.
            this.Loaded -= this.FlightPlanView4_Loaded; ;
            TextBoxGotFocusRegisterHelper.RegitsterTextBoxGotFocuseEvent(this);
        }

        /// <summary>
        /// SelectedItems passes the whole multi-selection; if DataContext is not a
        /// FlightPlanViewModel2, nothing happens.
        /// </summary>
        private void WayLineList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            (DataContext as ViewModel.FlightPlanViewModel2)?.SelectedWayLinesChangedCommand.Execute(WayLineList.SelectedItems);
        }
    }
}
