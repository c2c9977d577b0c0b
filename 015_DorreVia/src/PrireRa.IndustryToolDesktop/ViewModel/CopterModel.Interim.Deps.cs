// Interim: classes of other issues that CopterModel.cs names (payload view models: issue 16; simple actions: 14;
<<<<<<< HEAD
// battery firmware: 15; messages of ViewModelLocator.cs: the start chain). Each holds only
=======
// cloud report uploaders: 18; messages of ViewModelLocator.cs: the start chain). Each holds only
>>>>>>> w15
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

<<<<<<< HEAD
    public class ImageViewModel : ViewModelBase
    {
        public CopterModel CopterModel { get; set; }
        public bool IsPTZYawSliderAutoResetToMiddle { get; set; }
        public bool IsPTZPitchSliderAutoResetToMiddle { get; set; }
        public void Dispose() { }
=======
    // SQLiteDataBaseProvider reads the PTZ auto-middle settings (issue 18's SoftwareSettingViewModel.cs, out of the build)
    public class SoftwareSettingViewModel : ViewModelBase
    {
        public string EnabledPTZYawAutoMiddle { get; set; }
        public string EnabledPTZPitchAutoMiddle { get; set; }
>>>>>>> w16
    }

    internal class SurveySimpleAction : EmptySimpleActionViewModel { }
    internal class CircelSimpleAction : EmptySimpleActionViewModel { }
    internal class PanoramicSimpleActionModel : EmptySimpleActionViewModel { }
    internal class EasyMultiPointSimpleActionViewModel : EmptySimpleActionViewModel { }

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

<<<<<<< HEAD
namespace PrireRa.IndustryToolDesktop.Views
{
    public class BatBatteryFirmwareFlashView : UserControl { }
=======
namespace PrireRa.IndustryToolDesktop.Managers
{
    public class ReportUploaderInterim
    {
        public ICopter Copter { get; protected set; }
        public void SetCopter(ICopter copter) { Copter = copter; }
        public void Add(UploadAction action) { }
        public void Dispose() { }
    }
    public class UCloudReportUploader : ReportUploaderInterim { public string DroneRegId { get; set; } public string FlightId { get; set; } }
    public class PrireRaServerReportUploader : ReportUploaderInterim { public string UserID { get; set; } public string Pwd { get; set; } }
>>>>>>> w15
}

namespace PrireRa.IndustryToolDesktop.Helpers
{
    // VoiceHelper.cs (pelrilor/…/Helpers): its texts are obfuscator lookups and it reads FlightMode names 009 lacks
    public static class VoiceHelper
    {
<<<<<<< HEAD
        public static PrireRa.IndustryToolDesktop.Managers.VoiceSpeaker Speaker { get; } = new PrireRa.IndustryToolDesktop.Managers.VoiceSpeaker();
=======
        private static PrireRa.IndustryToolDesktop.Managers.VoiceSpeaker gsk;
        public static PrireRa.IndustryToolDesktop.Managers.VoiceSpeaker Speaker => gsk ?? (gsk = new PrireRa.IndustryToolDesktop.Managers.VoiceSpeaker());
>>>>>>> w16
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

<<<<<<< HEAD
namespace PrireRa.IndustryToolDesktop.Helpers
{
    public static partial class ErrorStatusStaticResourceHelper
    {
        public static System.Collections.Generic.IEnumerable<string> GetBMSWarningTexts(this CopterImplSharedPart copter) => null;
    }
}


// Interim (issue 13): messages that ViewModelLocator.cs declares beside the locator (not built yet), as written there.
// Delete these when that file comes into the build.
=======
>>>>>>> w17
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

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    // issue 15's OTAPanelViewModel.cs declares it; LogListViewModel (issue 17) reports its downloads in it
    public class ProgressReportViewModel : ViewModelBase
    {
        public float Step { get; set; }
        public float MaxStep { get; set; }
        public bool IsEnabledCloseBtn { get; set; }
        public string Text { get; set; }
    }
}
