namespace PrireRa.IndustryToolDesktop.ViewModel
{
    /// <summary>
    /// The main window is closing: view models that hold devices or links release them.
    /// </summary>
    public class MainWindowClosingMvvmMsg
    {
    }
}
