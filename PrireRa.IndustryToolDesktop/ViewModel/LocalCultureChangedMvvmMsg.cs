/*
 * Message type whose only payload is a culture name string.
 */
namespace PrireRa.IndustryToolDesktop.ViewModel
{
    using System.Runtime.CompilerServices;

    public class LocalCultureChangedMvvmMsg
    {
        public string CultrueName { get; set; }
    }
}
