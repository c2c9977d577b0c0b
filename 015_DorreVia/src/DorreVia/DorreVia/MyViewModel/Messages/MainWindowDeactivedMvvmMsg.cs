namespace PrireRa.IndustryToolDesktop.ViewModel
{
    internal class MainWindowDeactivedMvvmMsg
    {
    }
}
