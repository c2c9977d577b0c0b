// Types that CopterModel.cs and FlightControlViewModel2 name and no file of the repo declares (Viewpro30X's own view model file
// can't compile: README). Each holds only the members they call, and does nothing.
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


}

namespace PrireRa.IndustryToolDesktop.Models
{

    public class GeoGuardMonitor
    {
        public GeoGuardMonitor(CopterModel copterModel) { }
        public bool IsEnabled { get; set; }
        public bool IsInNoFly { get; set; }
        // FlightControlViewModel2: pausing a guided flight at the fence
        public bool IsPaused { get; private set; }
        public Task PasueAsync() { IsPaused = true; return Task.CompletedTask; }
        public void Continue() { IsPaused = false; }
        public bool IsInArea(GMap.NET.PointLatLng point) => false;
        public bool FixFlyToPoint(GMap.NET.PointLatLng point, out GMap.NET.PointLatLng fixedPoint) { fixedPoint = point; return false; }
    }

    public class PinpointShape : UserControl { }
}

