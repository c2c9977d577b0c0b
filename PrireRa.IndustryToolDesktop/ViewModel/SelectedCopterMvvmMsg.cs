/*
 * Adds no members and only gives CopterRefMvvmMsg a separate message type.
 */
namespace PrireRa.IndustryToolDesktop.ViewModel
{
    public class SelectedCopterMvvmMsg : CopterRefMvvmMsg
    {
    }
}
