// Interim: classes of other issues that CopterModel.cs names (payload view models: issue 16; simple actions: 14;
// battery firmware: 15; cloud report uploaders: 18; messages of ViewModelLocator.cs: the start chain). Each holds only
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
    public abstract class CameraControlViewModelBase : LoadControlViewModelBase { public CameraControlViewModelBase(SynchronizationContext c, LoadDevice d) : base(c, d) { } }
    public class BallCameraControlViewModel : CameraControlViewModelBase { public BallCameraControlViewModel(SynchronizationContext c, LoadDevice d) : base(c, d) { } }
    public class SYLANEXZoomCameraControlViewModel : CameraControlViewModelBase { public SYLANEXZoomCameraControlViewModel(SynchronizationContext c, LoadDevice d) : base(c, d) { } }
    public class InfraredCameraControlViewModel2 : CameraControlViewModelBase { public InfraredCameraControlViewModel2(SynchronizationContext c, LoadDevice d) : base(c, d) { } }
    public class PrireRaBallCameraControlViewModel : CameraControlViewModelBase { public PrireRaBallCameraControlViewModel(SynchronizationContext c, LoadDevice d) : base(c, d) { } }
    public class PrireRaZoomCameraControlViewModel : CameraControlViewModelBase { public PrireRaZoomCameraControlViewModel(SynchronizationContext c, LoadDevice d) : base(c, d) { } }
    public class Z36NZoomCameraControlViewModel : CameraControlViewModelBase { public Z36NZoomCameraControlViewModel(SynchronizationContext c, LoadDevice d) : base(c, d) { } }
    public class T2D_10XZoomCameraControlViewModel : CameraControlViewModelBase { public T2D_10XZoomCameraControlViewModel(SynchronizationContext c, LoadDevice d) : base(c, d) { } }
    public class Viewpro30XZoomCameraControlViewModel : CameraControlViewModelBase { public Viewpro30XZoomCameraControlViewModel(SynchronizationContext c, LoadDevice d) : base(c, d) { } }
    public interface IOccupiedChannel6Device { }
    public interface ICompassInterferencedDevice { }

    public class ImageViewModel : ViewModelBase
    {
        public CopterModel CopterModel { get; set; }
        public bool IsPTZYawSliderAutoResetToMiddle { get; set; }
        public bool IsPTZPitchSliderAutoResetToMiddle { get; set; }
        public void Dispose() { }
        // the unlock of FlightControlViewModel2 (issue 13) starts with the gimbal's channels
        public ushort DesireChannel6 { get; set; } = 1500;
        public ushort DesireChannel7 { get; set; } = 1500;
    }

    // SQLiteDataBaseProvider reads the PTZ auto-middle settings (issue 18's SoftwareSettingViewModel.cs, out of the build)
    public class SoftwareSettingViewModel : ViewModelBase
    {
        public string EnabledPTZYawAutoMiddle { get; set; }
        public string EnabledPTZPitchAutoMiddle { get; set; }
    }

    internal class SurveySimpleAction : EmptySimpleActionViewModel { }
    internal class CircelSimpleAction : EmptySimpleActionViewModel { }
    internal class PanoramicSimpleActionModel : EmptySimpleActionViewModel { }
    internal class EasyMultiPointSimpleActionViewModel : EmptySimpleActionViewModel { }

    public class BatBatteryFirmwareFlashViewModel : ViewModelBase
    {
        public CopterModel CopterModel { get; set; }
        public bool CloseWhenCancelDialogOfSelectedFile { get; set; }
        public ICommand SelectFileCommand { get; } = new RelayCommand(() => { });
    }

    public class DesireToResetMicroCtrlViewMvvmMsg
    {
        public CopterModel CopterModel { get; set; }
    }
}

namespace PrireRa.IndustryToolDesktop.Views
{
    public class BatBatteryFirmwareFlashView : UserControl { }
}

namespace PrireRa.IndustryToolDesktop.Managers
{
    public class ReportUploaderInterim
    {
        public ICopter Copter { get; protected set; }
        public void SetCopter(ICopter copter) { Copter = copter; }
        public void Add(UploadAction action) { }
        public void Dispose() { }
        // FlightControlViewModel2 (issue 13) starts/stops the uploaders (ReportUploaderBase's members, issue 18)
        public bool IsRunningProcess { get; private set; }
        public void BeginProcess() { IsRunningProcess = true; }
        public void StopProcess() { IsRunningProcess = false; }
    }
    public class UCloudReportUploader : ReportUploaderInterim { public string DroneRegId { get; set; } public string FlightId { get; set; } }
    public class PrireRaServerReportUploader : ReportUploaderInterim { public string UserID { get; set; } public string Pwd { get; set; } }
}

namespace PrireRa.IndustryToolDesktop.Helpers
{
    public static class VoiceHelper
    {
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
        public System.Threading.Tasks.Task PasueAsync() { IsPaused = true; return System.Threading.Tasks.Task.CompletedTask; }
        public void Continue() { IsPaused = false; }
        public bool IsInArea(GMap.NET.PointLatLng point) => false;
        public bool FixFlyToPoint(GMap.NET.PointLatLng point, out GMap.NET.PointLatLng fixedPoint) { fixedPoint = point; return false; }
    }

    public class PinpointShape : UserControl { }
}

namespace PrireRa.IndustryToolDesktop.Helpers
{
    public static partial class ErrorStatusStaticResourceHelper
    {
        public static System.Collections.Generic.IEnumerable<string> GetBMSWarningTexts(this CopterImplSharedPart copter) => null;
    }
}

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    public class ServiceConfigDataSourceViewModel : ViewModelBase
    {
        public ServiceNode SelectedConfig { get; set; }
    }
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
        /// <summary>The copters of the login before the Wi-Fi dropped (FlightControlViewModel2 reconnects them).</summary>
        public PrireRa.IndustryToolDesktop.Managers.CopterAddedOrRemovedEventArgs OriginallyLoginResult { get; set; }
    }
}
