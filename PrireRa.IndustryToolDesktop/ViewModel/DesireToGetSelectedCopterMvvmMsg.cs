namespace PrireRa.IndustryToolDesktop.ViewModel
{
    // asked by the flight-plan view model, answered by the flight-control view model (the one copter selected there, or null)
    public class DesireToGetSelectedCopterMvvmMsg
    {
        public PrireRa.Copters.ICopter SelectedCopter { get; set; }
    }
}
