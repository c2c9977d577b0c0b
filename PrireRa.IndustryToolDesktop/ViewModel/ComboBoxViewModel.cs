/*
 * Holds one FlightActionType for a combo box entry; the setter stores the value directly without
 * raising a change notification.
 */
using PrireRa.CommercialServices.Models;
using GalaSoft.MvvmLight;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    public class ComboBoxViewModel : ObservableObject
    {
        private FlightActionType _ActionType;
        public FlightActionType ActionType
        {
            get => _ActionType;
            set => _ActionType = value;
        }
    }
}
