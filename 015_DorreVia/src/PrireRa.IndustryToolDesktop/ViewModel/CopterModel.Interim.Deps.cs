// Interim: classes of other issues that CopterModel.cs names (payload view models: issue 16;
// battery firmware: 15; messages of ViewModelLocator.cs: the start chain). Each holds only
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


    public class DesireToResetMicroCtrlViewMvvmMsg
    {
        public CopterModel CopterModel { get; set; }
    }
    public class DesireToShowLoginViewMvvmMsg
    {
        public System.Windows.Window Parent { get; set; }
        public bool IsCancelWindow { get; set; }
    }
    public class WifiDisconnectedMvvmMsg { }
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
    }
}

namespace PrireRa.IndustryToolDesktop.Models
{

    public class GeoGuardMonitor
    {
        public GeoGuardMonitor(CopterModel copterModel) { }
        public bool IsEnabled { get; set; }
        public bool IsInNoFly { get; set; }
    }

    public class PinpointShape : UserControl { }
}


// Interim (issue 13): messages that ViewModelLocator.cs declares beside the locator (not built yet), as written there.
// Delete these when that file comes into the build.
namespace PrireRa.IndustryToolDesktop.ViewModel
{
    public class ReadWayPointEventMsg
    {
    }

    public class LoginStateChangedMvvmMsg
    {
        /// <summary>
        /// 是否已登录
        /// </summary>
        public bool IsLogined { get; set; }
    }

    public class WifiReconnectedIn5SecondsMvvmMsg
    {
    }

    // issue 18: LoginViewModel sends it after a login
    public class DesireToSwitchToFlightControlViewMvvmMsg
    {
    }
}
