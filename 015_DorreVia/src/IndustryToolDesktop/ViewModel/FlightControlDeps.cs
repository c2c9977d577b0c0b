using System;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    // Declared nowhere in the first commit; written from FlightControlViewModel2's pieces, which use them.

    /// <summary>Asks the flight screen for its single selected copter (null when none or several are selected).</summary>
    public class DesireToGetSelectedCopterMvvmMsg
    {
        public PrireRa.Copters.ICopter SelectedCopter { get; set; }
    }

    /// <summary>The main frame's network-disconnected event.</summary>
    public class MainFrameWinEventArgs : EventArgs
    {
    }
}
