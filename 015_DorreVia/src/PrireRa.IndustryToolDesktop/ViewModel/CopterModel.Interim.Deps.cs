// Interim: classes of other issues that CopterModel.cs names (payload view models: issue 16;
// battery firmware: 15). Each holds only
// the members CopterModel calls, and does nothing. Delete each class here when its owner's file comes into the build.
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Models;
using LoadDevice = PrireRa.Copters.EHCopter.LoadDevice;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    public class Viewpro30XZoomCameraControlViewModel : LoadControlViewModelBase { public Viewpro30XZoomCameraControlViewModel(SynchronizationContext c, LoadDevice d) : base(c, d) { } }
    public interface IOccupiedChannel6Device { }
    public interface ICompassInterferencedDevice { }
    internal class SurveySimpleAction : EmptySimpleActionViewModel { }
    internal class PanoramicSimpleActionModel : EmptySimpleActionViewModel { }


}

namespace PrireRa.IndustryToolDesktop.Helpers
{
    // VoiceHelper.cs (pelrilor/…/Helpers): its texts are obfuscator lookups and it reads FlightMode names 009 lacks
    public static class VoiceHelper
    {
        private static PrireRa.IndustryToolDesktop.Managers.VoiceSpeaker gsk;
        public static PrireRa.IndustryToolDesktop.Managers.VoiceSpeaker Speaker => gsk ?? (gsk = new PrireRa.IndustryToolDesktop.Managers.VoiceSpeaker());
        public static void VoiceModeChanged(this CopterModel copterModel) { }
        public static void VoiceBMSError(this CopterModel copterModel, string content) { }
        public static void VoiceStatusTextError(this CopterModel copterModel, string text) { }
        public static void VoiceUnlockReport(this CopterModel copterModel) { }
        // FlightControlViewModel2 (issue 13)
        public static void VoiceDisconnected(this CopterModel copterModel) { }
        public static void VoiceCommandModeNeedAltitudeThan(this CopterModel copterModel, int alt) { }
        public static void VoiceNormalReport(this CopterModel copterModel, bool bAtOnce = false) { }
        public static void VoiceFailSafeErrorIfNeeded(this CopterModel copterModel) { }
        public static void VoiceAppliedControlRight(this CopterModel copterModel) { }
        public static void VoiceConnectionIsReinstated() { }
    }
}

namespace PrireRa.IndustryToolDesktop.Models
{

    public class GeoGuardMonitor
    {
        public GeoGuardMonitor(CopterModel copterModel) { }
        public bool IsEnabled { get; set; }
        public bool IsInNoFly { get; set; }
        // FlightControlViewModel2 (issue 13): pausing a guided flight at the fence
        public bool IsPaused { get; private set; }
        public Task PasueAsync() { IsPaused = true; return Task.CompletedTask; }
        public void Continue() { IsPaused = false; }
        public bool IsInArea(GMap.NET.PointLatLng point) => false;
        public bool FixFlyToPoint(GMap.NET.PointLatLng point, out GMap.NET.PointLatLng fixedPoint) { fixedPoint = point; return false; }
    }

    public class PinpointShape : UserControl { }
}

