/*
 * Empty message type that carries no data; its type alone is the signal.
 */
namespace PrireRa.IndustryToolDesktop.ViewModel
{
    public class MainWindowDeactivedMvvmMsg
    {
    }
}
