namespace PrireRa.IndustryToolDesktop.ViewModel
{
    /// <summary>
    /// The main window is closing: view models that hold devices or links release them.
    /// </summary>
    public class MainWindowClosingMvvmMsg
    {
        /// <summary>Set by a reader that keeps the window open (the flight screen, while copters are connected).</summary>
        public bool Cancel { get; set; }
    }
}
