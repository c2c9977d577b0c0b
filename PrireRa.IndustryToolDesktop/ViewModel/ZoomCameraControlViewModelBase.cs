/*
 * An abstract view model that turns zoom and focus button presses into asynchronous camera
 * operations. Each public command is created on first read, cached, and runs one abstract task
 * that a concrete camera view model supplies. Paired start and stop commands let a view drive
 * continuous zoom or focus while a control is held: the start command begins movement and its stop
 * command ends it. ZoomToCommand hands a single zoom request to the subclass.
 */
using static PrireRa.Copters.EHCopter;
using GalaSoft.MvvmLight.Command;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    public abstract class ZoomCameraControlViewModelBase : CameraControlViewModelBase
    {
        /// <summary>
        /// Subclasses may write this field directly, but doing so skips the change notification
        /// that the property setter raises.
        /// </summary>
        protected int _ZoomCurrent;
        /// <summary>
        /// MvvmLight's Set raises PropertyChanged only when the new value differs from the stored
        /// one.
        /// </summary>
        public virtual int ZoomCurrent 
        {
            get
            {
                return _ZoomCurrent;
            }
            set
            {
                Set(() => ZoomCurrent, ref _ZoomCurrent, value);
            }
        }

        private ICommand _StartZoomInCommand;
        public ICommand StartZoomInCommand
        {
            get
            {
                // The same command instance is returned on every read, so each binding shares one
                // object. RelayCommand sees the async lambda as a void action, so Execute returns
                // before the task completes.
                return _StartZoomInCommand ?? (_StartZoomInCommand = new RelayCommand(async () => await StartZoomInAsync()));
            }
        }

        private ICommand _StopZoomInCommand;
        public ICommand StopZoomInCommand
        {
            get
            {
                // Nothing here orders start and stop, so a stop can run while the matching start
                // task is still pending.
                return _StopZoomInCommand ?? (_StopZoomInCommand = new RelayCommand(async () => await StopZoomInAsync()));
            }
        }

        private ICommand _StartZoomOutCommand;
        public ICommand StartZoomOutCommand
        {
            get
            {
                return _StartZoomOutCommand ?? (_StartZoomOutCommand = new RelayCommand(async () => await StartZoomOutAsync()));
            }
        }

        private ICommand _StopZoomOutCommand;
        public ICommand StopZoomOutCommand
        {
            get
            {
                return _StopZoomOutCommand ?? (_StopZoomOutCommand = new RelayCommand(async () => await StopZoomOutAsync()));
            }
        }

        private ICommand _StartFocusNearCommand;
        public ICommand StartFocusNearCommand
        {
            get
            {
                return _StartFocusNearCommand ?? (_StartFocusNearCommand = new RelayCommand(async () => await StartFocusNearAsync()));
            }
        }

        private ICommand _StopFocusNearCommand;
        public ICommand StopFocusNearCommand
        {
            get
            {
                return _StopFocusNearCommand ?? (_StopFocusNearCommand = new RelayCommand(async () => await StopFocusNearAsync()));
            }
        }

        private ICommand _StartFocusFarCommand;
        public ICommand StartFocusFarCommand
        {
            get
            {
                return _StartFocusFarCommand ?? (_StartFocusFarCommand = new RelayCommand(async () => await StartFocusFarAsync()));
            }
        }

        private ICommand _StopFocusFarCommand;
        public ICommand StopFocusFarCommand
        {
            get
            {
                return _StopFocusFarCommand ?? (_StopFocusFarCommand = new RelayCommand(async () => await StopFocusFarAsync()));
            }
        }

        private ICommand _ZoomToCommand;
        public ICommand ZoomToCommand
        {
            get
            {
                return _ZoomToCommand ?? (_ZoomToCommand = new RelayCommand(async () => await ZoomToAsync()));
            }
        }

        /// <summary>
        /// Each abstract method is the whole behaviour behind one command above.
        /// </summary>
        protected abstract Task StartZoomInAsync();
        protected abstract Task StopZoomInAsync();
        protected abstract Task StartZoomOutAsync();
        protected abstract Task StopZoomOutAsync();
        protected abstract Task StartFocusNearAsync();
        protected abstract Task StopFocusNearAsync();
        protected abstract Task StartFocusFarAsync();
        protected abstract Task StopFocusFarAsync();
        protected abstract Task ZoomToAsync();

        /// <summary>
        /// The constructor keeps no state of its own. Commands are built lazily, not here.
        /// </summary>
        public ZoomCameraControlViewModelBase(SynchronizationContext uiContext, LoadDevice loadDevice)
            : base(uiContext, loadDevice)
        {
        }
    }
}
