using PrireRa.IndustryToolDesktop.Models;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    /// <summary>A simple action asks the flight screen to write its way-line into the target copter.</summary>
    public class TryWritingWayLineFromSimpleActionMvvmMsg
    {
        public object Source { get; set; }
        public CopterModel TargetCopterModel { get; set; }
        public WayLine Wayline { get; set; }
        public bool TryHoverBeforeWriting { get; set; }
        public bool IsDoneThenAutoExecute { get; set; }
    }
}
