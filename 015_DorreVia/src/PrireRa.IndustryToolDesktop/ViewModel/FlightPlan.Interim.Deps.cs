// Interim (issue 14): messages that ViewModelLocator.cs (PrireRa.Cobalt.IndustryTool/…) declares beside the locator,
// which is not built yet. Delete these when that file comes into the build.
namespace PrireRa.IndustryToolDesktop.ViewModel
{
    public class UnSetGoPointMvvmMsg
    {
        public bool IsClickedGOMarker { get; protected set; }
        public bool IsHandled { get; set; }
        public PrireRa.IndustryToolDesktop.Models.CopterModel CopterModel { get; protected set; }

        public UnSetGoPointMvvmMsg(Models.CopterModel cpm, bool isClickedGOMarker = false)
        {
            IsClickedGOMarker = isClickedGOMarker;
            this.CopterModel = cpm;
        }
    }

    public class DesireToHideGOMarkerMvvmMsg
    {
    }
}
