// Interim (issue 10, start chain): view models ViewModelLocator.cs registers whose files other issues bring in
// (FlightControlViewModel2, CopterExamineViewModel, SetFakeCopterStartPositionViewModel: issue 13; SignalStatusViewModel:
// issue 18) and the message MainView4Ex receives (issue 13 writes it, FlightControlDeps.cs: copied from there).
// Only so the start chain compiles; the integrator deletes each class here when its file comes in.
namespace PrireRa.IndustryToolDesktop.ViewModel
{
    public class FlightControlViewModel2 { public static bool IsAllowedGuided { protected get; set; } }
    public class CopterExamineViewModel { }
    public class SetFakeCopterStartPositionViewModel { }

    /// <summary>The big slot of the main window swaps the map and the video image.</summary>
    public class SwitchMapBetweenImageMvvmMsg
    {
        public System.Windows.Controls.ContentControl BigContainer { get; set; }
        public bool IsMapStretch { get; set; }
    }
}
