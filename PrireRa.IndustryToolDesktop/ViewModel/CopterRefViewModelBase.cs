/*
 * Abstract base for view models that act on the currently selected copter. The constructor
 * subscribes to SelectedCopterMvvmMsg through the MVVM Light messenger, so each such message
 * replaces SelectedCopter, and Dispose removes that subscription. The land, hover and
 * return-to-launch commands are built on first access, log a debug line and await overridable
 * methods whose base bodies are empty, so subclasses supply the actual behaviour.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Helpers;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    public abstract class CopterRefViewModelBase : ViewModelBase
    {
        protected ICopter _SelectedCopter;
        private ICommand _LandCommand;
        private ICommand _HoverCommand;
        private ICommand _ReturnToLaunchCommand;

        public virtual ICopter SelectedCopter
        {
            get { return _SelectedCopter; }
            // MVVM Light's Set raises PropertyChanged only when the new value differs from the
            // stored one.
            set => Set(nameof(SelectedCopter), ref _SelectedCopter, value);
        }

        public ICommand LandCommand => _LandCommand ?? (_LandCommand = new RelayCommand(async () =>
        {
            LogHelper.MainLog.Debug("CopterRefViewModelBase Land()");
            await Land();
        }));

        public ICommand HoverCommand => _HoverCommand ?? (_HoverCommand = new RelayCommand(async () =>
        {
            LogHelper.MainLog.Debug("CopterRefViewModelBase Hover()");
            await Hover();
        }));

        public ICommand ReturnToLaunchCommand => _ReturnToLaunchCommand ?? (_ReturnToLaunchCommand = new RelayCommand(async () =>
        {
            LogHelper.MainLog.Debug("CopterRefViewModelBase ReturnToLaunch()");
            await ReturnToLaunch();
        }));

        public CopterRefViewModelBase()
        {
            MessengerInstance.Register<SelectedCopterMvvmMsg>(this, OnSelectedCopterMvvmMsg);
        }

        /// <summary>
        /// Overrides should call this base version so the messenger registration is removed.
        /// </summary>
        public virtual void Dispose()
        {
            MessengerInstance.Unregister<SelectedCopterMvvmMsg>(this);
        }

        protected virtual async Task TakeOff(float alitude)
        {

        }

        protected virtual async Task Land()
        {
        }

        protected virtual async Task Hover()
        {
        }

        protected virtual async Task ReturnToLaunch()
        {
        }

        /// <summary>
        /// Goes through the property setter, so bound views are notified; a null Target clears the
        /// selection.
        /// </summary>
        private void OnSelectedCopterMvvmMsg(SelectedCopterMvvmMsg msg)
        {
            SelectedCopter = msg.Target;
        }
    }
}
