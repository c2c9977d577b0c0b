using PrireRa.IndustryToolDesktop.Managers;
using PrireRa.IndustryToolDesktop.Models;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    /// <summary>The answer to <see cref="TryWritingWayLineFromSimpleActionMvvmMsg"/>.</summary>
    public class WritedWayLineDoneMvvmMsg
    {
        public CopterModel SrcCopterModel { get; set; }
        public object RequestSender { get; set; }
        public WriteState IsSucceeded { get; set; }
    }
}
