/*
 * A tip control whose extra-action button clears the simple action chosen for the selected copter
 * and broadcasts a request to hide the marker.
 */
using PrireRa.IndustryToolDesktop.ViewModel;
using GalaSoft.MvvmLight.Messaging;
using System.Windows;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// Interaction logic for EasyMultiPointTip.xaml
    /// </summary>
    public partial class EasyMultiPointTip : UserControl
    {
        public EasyMultiPointTip()
        {
            InitializeComponent();
        }

        private void BtnExtAction_Click(object sender, RoutedEventArgs e)
        {
            // With any other data context type, or with no copter selected, the click has no
            // effect.
            if (DataContext is FlightControlViewModel2 fCModel)
            {
                // 需要触发一下UAV未选中
                var selectedUav = fCModel.SelectedCopterEty;

                if (selectedUav != null)
                {
                    selectedUav.SelectedSimpleAction = null;
                    // Sent through the default MVVM Light messenger, so every recipient registered
                    // for this message type receives it.
                    Messenger.Default.Send<DesireToHideGOMarkerMvvmMsg>(new DesireToHideGOMarkerMvvmMsg());
                }
            }
        }
    }
}
