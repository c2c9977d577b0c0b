/*
 * View model for a zoom camera that reuses the shared camera control base and only changes its
 * connection settings and adds zoom and focus commands. The constructor overrides three base
 * fields: _ipLastNum, the local stream URL format and RTMP support. Each command is built lazily
 * on first read and wraps an asynchronous method from the base.
 */
using System;
using System.Threading;
using static PrireRa.Copters.EHCopter;
using GalaSoft.MvvmLight.Command;
using System.Windows.Input;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    public class PrireRaZoomCameraControlViewModel : PrireRaCameraControlViewModelBase
    {
        /// <summary>
        /// These fields are assigned after the base constructor has run, so any value it set for
        /// them is replaced.
        /// </summary>
        public PrireRaZoomCameraControlViewModel(SynchronizationContext uiContext, LoadDevice loadDevice) : base(uiContext, loadDevice)
        {
            _ipLastNum = 14;
            _localImageUrlFormat ="rtsp://{0}/live";
            _isSupportedRtmp = false;
        }

     
        private ICommand _ZoomInCommand;
        /// <summary>
        /// The command to invoke when this button is pressed.
        /// </summary>
        public ICommand ZoomInCommand
        {
            get
            {
                // ?? creates the RelayCommand on the first get and returns the cached instance
                // afterwards; the lambda is async void, so Execute returns at the first await.
                return _ZoomInCommand
                    ?? (_ZoomInCommand = new RelayCommand(
                                          async () => { await ZoomInAsync(); }));
            }
        }

        private ICommand _ZoomOutCommand;
        /// <summary>
        /// The command to invoke when this button is pressed.
        /// </summary>
        public ICommand ZoomOutCommand
        {
            get
            {
                // Built lazily and cached like ZoomInCommand, running ZoomOutAsync.
                return _ZoomOutCommand
                    ?? (_ZoomOutCommand = new RelayCommand(
                                          async () => { await ZoomOutAsync(); }));
            }
        }

        private ICommand _FocusCommand;
        /// <summary>
        /// The command to invoke when this button is pressed.
        /// </summary>
        public ICommand FocusCommand
        {
            get
            {
                // Built lazily and cached like ZoomInCommand, running FocusAsync.
                return _FocusCommand
                    ?? (_FocusCommand = new RelayCommand(
                                          async () => { await FocusAsync(); }));
            }
        }
    }
}
