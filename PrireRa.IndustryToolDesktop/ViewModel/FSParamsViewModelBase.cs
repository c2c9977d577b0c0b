/*
 * Base view model for views that read and edit a copter's parameters. The constructor subscribes
 * to selected-copter messages, and each message sets SelectedCopterEty to the single selected
 * model or clears it. ReadParamsCommand hands the reading to the subclass's ReadParams and then
 * marks the view as loaded. UserControlLoadedCommand must run first: it hooks the host window's
 * Closing event. Closing then cancels any running read through _readParamsCTS and calls Dispose,
 * which unsubscribes from the messenger.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Models;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    public abstract class FSParamsViewModelBase: ViewModelBase
    {
        /// <summary>
        /// Reset to false each time a new single copter is selected, and set true once
        /// ReadParamsCommand has run for a copter.
        /// </summary>
        private bool _IsFirstLoaded = false;
        /// <summary>
        /// Subclasses create this source for their reads; Win_Closing cancels it if it is not null.
        /// </summary>
        protected CancellationTokenSource _readParamsCTS;
        private bool _IsGettingOrSavingParams = false;
        private bool _isModifiedParam = false;
        protected CopterModel _selectedCopterEty;
        /// <summary>
        /// Resolved by name in the Loaded handler and stays null if the view has no TextBox of that
        /// name, in which case EnterCommand only logs.
        /// </summary>
        private TextBox _transferFocusTextBox;
        /// <summary>
        /// Starts at 100; nothing in this class changes it.
        /// </summary>
        private float _Percent = 100;
        private ICommand _UserControlLoadedCommand;
        private ICommand _UserControlUnloadedCommand;
        private ICommand _CloseViewCommand;
        private ICommand _ReadParamsCommand;
        private ICommand _EnterCommand;
        private ICommand _IncreaseParamValueCommand;
        private ICommand _DecreaseParamValueCommand;
        public abstract CopterModel SelectedCopterEty { get; set; }
        protected abstract void ReadParams();
        public bool IsGettingOrSavingParams
        {
            get => _IsGettingOrSavingParams;
            set => Set(() => IsGettingOrSavingParams, ref _IsGettingOrSavingParams, value);
        }
        public bool IsModifiedParam
        {
            get => _isModifiedParam;
            set => Set(() => IsModifiedParam, ref _isModifiedParam, value);
        }
        public bool IsFirstLoaded { get => _IsFirstLoaded; set => Set(() => IsFirstLoaded, ref _IsFirstLoaded, value); }
        public float Percent { get => _Percent; set => Set(() => Percent, ref _Percent, value); }
        public ICommand UserControlLoadedCommand
        {
            get
            {
                // The command is created once on first access and reused; the handler receives the
                // view element itself.
                return _UserControlLoadedCommand ?? (_UserControlLoadedCommand = new RelayCommand<FrameworkElement>(e =>
                {
                    // The "as" cast yields null when the named element is missing or is not a
                    // TextBox.
                    _transferFocusTextBox = e.FindName("transferFocusTextBox") as TextBox;
                    var win = Window.GetWindow(e);
                    if (null != win)
                    {
                        // Unloaded detaches this handler, so a view that has left its window is
                        // not disposed when that window closes.
                        win.Closing += Win_Closing;
                    }
                }));
            }
        }
        public ICommand UserControlUnloadedCommand
        {
            get
            {
                return _UserControlUnloadedCommand ?? (_UserControlUnloadedCommand = new RelayCommand<FrameworkElement>(e =>
                {
                    var win = Window.GetWindow(e);
                    if (null != win)
                    {
                        win.Closing -= Win_Closing;
                    }
                }));
            }
        }
        public ICommand CloseViewCommand
        {
            get
            {
                return _CloseViewCommand ?? (_CloseViewCommand = new RelayCommand<UIElement>(e =>
                {
                    // Closing the window raises Closing, which reaches Win_Closing only if the
                    // Loaded handler attached it.
                    Window.GetWindow(e)?.Close();
                }));
            }
        }
        public ICommand ReadParamsCommand
        {
            get
            {
                return _ReadParamsCommand ?? (_ReadParamsCommand = new RelayCommand(() =>
                {
                    // With no copter selected the command does nothing, and IsFirstLoaded keeps
                    // its value.
                    if (null != SelectedCopterEty)
                    {
                        this.ReadParams();

                        if (false == IsFirstLoaded)
                        {
                            IsFirstLoaded = true;
                        }
                    }
                }));
            }
        }
        public ICommand EnterCommand
        {
            get
            {
                return _EnterCommand ?? (_EnterCommand = new RelayCommand<UIElement>(e =>
                {
                    LogHelper.MainLog.Debug(nameof(EnterCommand));
                    this._transferFocusTextBox?.Focus();
                }));
            }
        }
        public ICommand IncreaseParamValueCommand
        {
            get
            {
                return _IncreaseParamValueCommand ?? (_IncreaseParamValueCommand = new RelayCommand<FrameworkElement>(e =>
                {
                    LogHelper.MainLog.Debug(nameof(IncreaseParamValueCommand));
                    // Only elements whose DataContext is a ParamModel are changed, by a fixed step
                    // of 0.001; for example 1.500 becomes about 1.501, give or take float
                    // rounding.
                    if (e.DataContext is ParamModel paramEty)
                    {
                        paramEty.Value += 0.001f;
                    }
                }));
            }
        }
        public ICommand DecreaseParamValueCommand
        {
            get
            {
                return _DecreaseParamValueCommand ?? (_DecreaseParamValueCommand = new RelayCommand<FrameworkElement>(e =>
                {
                    LogHelper.MainLog.Debug(nameof(DecreaseParamValueCommand));
                    if (e.DataContext is ParamModel paramEty)
                    {
                        paramEty.Value -= 0.001f;
                    }
                }));
            }
        }
        public FSParamsViewModelBase()
        {
            // The messenger keeps this registration until Dispose unregisters every message for
            // this instance.
            MessengerInstance.Register<SelectedCopterModelsChangedMvvmMsg>(this, OnSelectedCopterModelsChanged);
        }
        public virtual void Dispose()
        {
            MessengerInstance.Unregister(this);
        }
        protected virtual void OnSelectedCopterModelsChanged(SelectedCopterModelsChangedMvvmMsg msg)
        {
            // Exactly one selected model picks it. Zero, several or a null list clear the
            // selection, and in that case IsFirstLoaded is left as it was.
            if (null != msg.SelectedCopterModels && msg.SelectedCopterModels.Count == 1)
            {
                // The "as" cast makes a non-CopterModel item come through as null.
                var tmpSelectedCopterEty = msg.SelectedCopterModels[0] as CopterModel;
                this.SelectedCopterEty = tmpSelectedCopterEty;
                IsFirstLoaded = false;
            }
            else
            {
                this.SelectedCopterEty = null;
            }
        }
        /// <summary>
        /// Empty hook that subclasses may override.
        /// </summary>
        protected virtual void SelectedCopterEty_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }
        private void Win_Closing(object sender, CancelEventArgs e)
        {
            var win = sender as Window;
            if (null != win)
            {
                // The handler removes itself first, so this window runs it only once. It then
                // cancels any pending read before Dispose unregisters from the messenger.
                win.Closing -= Win_Closing;

                this._readParamsCTS?.Cancel();

                this.Dispose();
            }
        }
    }
}
