/*
 * Hosts a list control that asks its view model for data once, on first load, and stops the
 * touch-pan boundary bounce of its ListBox.
 */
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
            Loaded += CopterListView4_Loaded;
        }

        // the list's first request: the drones stored in the database (FlightControlViewModel2, the list's DataContext)
        private void CopterListView4_Loaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribing first keeps this to a single request, since Loaded can fire again
            // whenever the control re-enters the visual tree; any other DataContext type makes the
            // as-cast null, so nothing is requested.
            Loaded -= CopterListView4_Loaded;
            (DataContext as ViewModel.FlightControlViewModel2)?.OnCollectionView_FirstRequestDataAsync();
        }
        /// <summary>
        /// Marking the feedback handled stops WPF from shifting the window when a touch pan reaches
        /// the end of the list.
        /// </summary>
        private void ListBox_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;
        }
    }
}
