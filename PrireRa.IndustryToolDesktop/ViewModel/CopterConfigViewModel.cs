/*
 * A WPF view model, built on MVVM Light, for a copter configuration screen. It tracks the selected
 * CopterModel, and each selection change moves its log subscription from the previous inner
 * PrireraCopter to the new one, keeping a rolling list of the newest 50 timestamped lines. Relay
 * commands are built lazily on first read. They rename the drone through the data provider,
 * refresh load devices, toggle the battery protection parameter, send the auto-recharge command,
 * and open modal windows for firmware update, load OTA, compass and IMU calibration. The
 * constructor registers speed-unit and culture messages, and Dispose removes those registrations.
 */
using CommonServiceLocator;
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.Views;
using PrireRa.IndustryToolDesktop.Views.AlertView;
using PrireRa.Protocols.MAVLink;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using PrireRa.VersionControl.Model;
using ICopterStatus = PrireRa.Copters.ICopterStatus;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    /// <summary>
    ///     飞机配置视图模型。
    /// </summary>
    public class CopterConfigViewModel : ViewModelBase
    {
        #region 属性定义

        /// <summary>
        /// Created unsignaled in the constructor; an AutoResetEvent releases a single waiter per
        /// Set and then resets itself.
        /// </summary>
        private readonly AutoResetEvent _gotOneParamSignal; //命令应答信号  
        /// <summary>
        /// Timer_Tick stops this timer and detaches itself from it, so each subscription of that
        /// handler fires at most once.
        /// </summary>
        private readonly DispatcherTimer _timer = new DispatcherTimer();
        /// <summary>
        /// Timer_Tick calls Cancel on this without a null check, so it has to be assigned before
        /// that handler can run.
        /// </summary>
        private CancellationTokenSource _cancelTokenSource;
        /// <summary>
        /// The inner copter whose GetLogDataEvent is subscribed. It is kept so the handler can
        /// later be detached from the same object. It is null when the selection is not an EHCopter
        /// or has no inner copter.
        /// </summary>
        private PrireraCopter _selectedInnerCopter;

        #region SpeedUnitType

        private SpeedUnitType _SpeedUnitType;
        public SpeedUnitType SpeedUnitType
        {
            get { return _SpeedUnitType; }
            set
            {
                Set(() => SpeedUnitType, ref _SpeedUnitType, value);
            }
        }

        #endregion // SpeedUnitType
        #region SelectedCopterEty

        private CopterModel _SelectedCopterEty;
        public CopterModel SelectedCopterEty
        {
            get { return _SelectedCopterEty; }
            set
            {
                // Set returns false when the value equals the current one, so reselecting the same
                // model does not subscribe the log handler a second time.
                if (Set(() => SelectedCopterEty, ref _SelectedCopterEty, value))
                {
                    if (_selectedInnerCopter != null)
                    {
                        // Detaching from the previous inner copter stops its lines from landing in
                        // Logs, and clearing the list keeps lines from different copters apart.
                        _selectedInnerCopter.GetLogDataEvent -= InnerCopter_GetLogDataEvent;
                        Logs.Clear();
                    }
                    if (_SelectedCopterEty != null)
                    {
                        // Only EHCopter exposes InternalCopter; any other copter type leaves no
                        // log source, so Logs stays empty for that selection.
                        var eHCopter = _SelectedCopterEty.Copter as EHCopter;
                        _selectedInnerCopter = eHCopter != null ? eHCopter.InternalCopter : null;
                        if (_selectedInnerCopter != null)
                            _selectedInnerCopter.GetLogDataEvent += InnerCopter_GetLogDataEvent;
                    }
                    else
                    {
                        // Clearing the reference means the next selection change finds nothing to
                        // unsubscribe.
                        _selectedInnerCopter = null;
                    }
                }
            }
        }

        #endregion
        #region IsGettingParam

        private bool _IsGettingParam;
        /// <summary>
        /// Cleared together with IsGetParamListSuccess when Timer_Tick reports a parameter request
        /// timeout.
        /// </summary>
        public bool IsGettingParam
        {
            get { return _IsGettingParam; }
            set
            {
                Set(() => IsGettingParam, ref _IsGettingParam, value);
            }
        }

        #endregion
        #region IsGetParamListSuccess

        private bool _IsGetParamListSuccess;
        public bool IsGetParamListSuccess
        {
            get { return _IsGetParamListSuccess; }
            set
            {
                Set(() => IsGetParamListSuccess, ref _IsGetParamListSuccess, value);
            }
        }

        #endregion

        #region IsOpenSettingList

        private bool _IsOpenSettingList;
        public bool IsOpenSettingList
        {
            get { return _IsOpenSettingList; }
            set
            {
                Set(() => IsOpenSettingList, ref _IsOpenSettingList, value);
            }
        }

        #endregion

        #region IsWrittingPreSetting

        private bool _IsWrittingPreSetting;
        public bool IsWrittingPreSetting
        {
            get { return _IsWrittingPreSetting; }
            set
            {
                Set(() => IsWrittingPreSetting, ref _IsWrittingPreSetting, value);
            }
        }

        #endregion

        #region SelectedDroneParmSetting
        private DroneParmSetting _selectedDroneParmSetting;
        public DroneParmSetting SelectedDroneParmSetting
        {
            get { return _selectedDroneParmSetting; }
            set
            {
                Set(() => SelectedDroneParmSetting, ref _selectedDroneParmSetting, value);
            }
        }

        #endregion

        #region Logs

        /// <summary>
        /// One fixed instance for the lifetime of the view model. It is cleared on selection change
        /// and capped at 50 entries by InnerCopter_GetLogDataEvent.
        /// </summary>
        private readonly ObservableCollection<string> _logs = new ObservableCollection<string>();
        public ObservableCollection<string> Logs
        {
            get { return _logs; }
        }

        #endregion

        #region GetDroneParmSettingPageListViewModel

        /// <summary>
        /// Created once with this view model and exposed read-only to the view.
        /// </summary>
        private readonly GetDroneParmSettingPageListViewModel _getDroneParmSettingPageListViewModel = new GetDroneParmSettingPageListViewModel();
        public GetDroneParmSettingPageListViewModel GetDroneParmSettingPageListViewModel
        {
            get { return _getDroneParmSettingPageListViewModel; }
        }

        #endregion


        #region LocalCulture

        private string _LocalCulture;
        public string LocalCulture
        {
            get { return _LocalCulture; }
            set
            {
                Set(() => LocalCulture, ref _LocalCulture, value);
            }
        }

        #endregion

        #region NewTextSubmitedCommand

        private ICommand _NewTextSubmitedCommand;
        public ICommand NewTextSubmitedCommand
        {
            get
            {
                // The name is changed on the model first, so the object sent to UpdateDrone
                // already carries it. If the provider answers false, the old name is restored.
                // Example: renaming A to B with a false result leaves the model named A.
                return _NewTextSubmitedCommand ?? (_NewTextSubmitedCommand = new RelayCommand<NewNameChangedEventArgs>(async e =>
                {
                    LogHelper.MainLog.Debug("进入NewTextSubmitedCommand");
                    bool isUpdateSuccessful = false;
                    var copterModel = this.SelectedCopterEty;
                    // Empty names and names equal to the old one are ignored without contacting
                    // the data provider.
                    if (!string.IsNullOrEmpty(e.NewName) && e.NewName != e.OldName)
                    {
                        if (copterModel != null)
                        {
                            copterModel.Name = e.NewName.ToString();
                            try
                            {
                                // UpdateDrone receives the current user name together with the
                                // already-renamed model.
                                isUpdateSuccessful = await SystemEnvir.DataProvider.UpdateDrone(SystemEnvir.UserName, copterModel);
                                if (!isUpdateSuccessful)
                                {
                                    copterModel.Name = e.OldName.ToString();
                                }
                                LogHelper.MainLog.Debug("退出NewTextSubmitedCommand");
                            }
                            catch (Exception ex)
                            {
                                // Exceptions from the provider are logged and reported through a
                                // localized message box.
                                LogHelper.MainLog.Error(ex);
                                PrireRaMessageBox.Show(App.LangMgr.GetResource("copterconfigviewmodel_updatedrone_fail"), "", PrireraMessageBoxButton.Close, PrireraMessageBoxImage.Information);
                            }
                        }
                    }
                }));
            }
        }

        #endregion

        #region ReflashLoadDevice

        private ICommand _ReflashLoadDevice;
        public ICommand ReflashLoadDevice
        {
            get
            {
                return _ReflashLoadDevice ?? (_ReflashLoadDevice = new RelayCommand(async () =>
                 {
                     var copterModel = this.SelectedCopterEty;
                     if (copterModel != null)
                     {
                         // The battery version request runs as a thread-pool task that is not
                         // awaited. The load device refresh below therefore starts without waiting
                         // for it.
                         Task.Run(async delegate
                         {
                             await copterModel.GetBatteryVersion();
                         });
                         #region 负载
                         // Awaited, so the command's own work ends once the load devices have been
                         // refreshed.
                         await copterModel.RefreshLoadDevicesAsync();
                         #endregion
                     }
                 }));
            }
        }

        #endregion

        #region OpenWinToUpdateFirmware

        private ICommand _OpenWinToUpdateFirmware;
        public ICommand OpenWinToUpdateFirmware
        {
            get
            {
                return _OpenWinToUpdateFirmware ?? (_OpenWinToUpdateFirmware =
                    new RelayCommand<UIElement>(e =>
                    {
                        if (e != null)
                        {
                            // The container returns the same FCSFirmwareUpdateViewModel on each
                            // call. Its copter and progress are therefore reset to the current
                            // selection and 0 before each showing.
                            var mainBoardFirmwareUpdateViewModel =
                                SimpleIoc.Default.GetInstance<FCSFirmwareUpdateViewModel>();
                            mainBoardFirmwareUpdateViewModel.CopterModel = this.SelectedCopterEty;
                            mainBoardFirmwareUpdateViewModel.Percent = 0;

                            Window win = Window.GetWindow(e);
                            // When the sender sits in an owned window, the dialog is owned by that
                            // window's owner instead. This moves it one level up.
                            if (win.Owner != null)
                                win = win.Owner;
                            var childWin = new FirmwareUpdateView() { DataContext = mainBoardFirmwareUpdateViewModel };
                            var parentWin = new WinCommon4()
                            {
                                Owner = win,
                                Content = childWin,
                                Icon = win.Icon,
                                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                ResizeMode = ResizeMode.NoResize,
                                Width = 500,
                                SizeToContent = SizeToContent.Height,
                            };
                            // ShowDialog blocks here until the dialog closes.
                            parentWin.ShowDialog();
                            // Detaching DataContext and Content after closing releases the view's
                            // bindings to the shared view model, which outlives this window.
                            childWin.DataContext = null;
                            parentWin.Content = null;

                        }

                    }));
            }
        }

        #endregion

        #region CompassCalibrateCommand

        private ICommand _CompassCalibrateCommand;
        public ICommand CompassCalibrateCommand
        {
            get
            {
                return _CompassCalibrateCommand ?? (_CompassCalibrateCommand =
                    new RelayCommand<FrameworkElement>(e =>
                    {
                        var copterModel = SelectedCopterEty;
                        if (copterModel != null)
                        {
                            var copter = copterModel.Copter;
                            if (copter != null)
                            {
                                // For these four copter types, an attached ball camera load only
                                // triggers a warning to remove it. The calibration window still
                                // opens afterwards.
                                if ((copter.CopterType == PrireRaCopterType.EBEE2) || (copter.CopterType == PrireRaCopterType.EBEE_Plus) || (copter.CopterType == PrireRaCopterType.E20) || (copter.CopterType == PrireRaCopterType.E20_Standard))
                                {
                                    if (copterModel.LoadControlViewModels.Any(x => x is BallCameraControlViewModel))
                                    {
                                        PrireRaMessageBox.Show(App.LangMgr.GetResource("copterconfigviewmodel_remove_load"), string.Empty, PrireraMessageBoxButton.Close, PrireraMessageBoxImage.Warning);
                                    }
                                }

                                // Shared container instance; its Copter is replaced with the
                                // current selection before the window opens.
                                var vm = SimpleIoc.Default.GetInstance<CompassCalibrateViewModel>();
                                vm.Copter = copter;
                                Window win = Window.GetWindow(e);
                                var contentWin = new CompassCalibrateView4()
                                {
                                    Width = 860,
                                    Height = 566
                                };
                                // The view model is set on the outer window, so the sized content
                                // view picks it up through DataContext inheritance.
                                var childWin = new WinCommon4Ex()
                                {
                                    Content = contentWin,
                                    SizeToContent = SizeToContent.WidthAndHeight,
                                    DataContext = vm,
                                    Owner = win,
                                    WindowStartupLocation = WindowStartupLocation.CenterScreen
                                };
                                childWin.ShowDialog();
                            }
                        }

                    }));
            }
        }

        #endregion

        #region IMUCalibrateCommand

        private ICommand _IMUCalibrateCommand;
        public ICommand IMUCalibrateCommand
        {
            get
            {
                return _IMUCalibrateCommand ?? (_IMUCalibrateCommand =
                       new RelayCommand<FrameworkElement>(e =>
                       {
                           // Needs a selected model with a copter, plus a sender element to find
                           // the owner window; otherwise the command does nothing.
                           if (SelectedCopterEty != null && SelectedCopterEty.Copter != null && e != null)
                           {
                               // IMUCalibrateView supplies its own IMUCalibrateViewModel as
                               // DataContext, and that view model receives the selected copter
                               // before the dialog opens.
                               var view = new IMUCalibrateView();
                               var win = new WinCommon4Ex();
                               win.Content = view;
                               win.SizeToContent = SizeToContent.WidthAndHeight;
                               win.Owner = Window.GetWindow(e);
                               win.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                               (view.DataContext as IMUCalibrateViewModel).SelectedCopter = SelectedCopterEty.Copter;
                               win.ShowDialog();
                           }
                       }));
            }
        }

        #endregion
        #region UpdateLoadFirmwareCommand

        private ICommand _UpdateLoadFirmwareCommand;
        public ICommand UpdateLoadFirmwareCommand
        {
            get
            {
                return _UpdateLoadFirmwareCommand ?? (_UpdateLoadFirmwareCommand =
                    new RelayCommand<FrameworkElement>(e =>
                    {
                        if (e != null)
                        {
                            // The clicked element's Tag carries the load device to update; any
                            // other Tag value makes the command do nothing.
                            var loadDevice = e.Tag as EHCopter.LoadDevice;
                            if (loadDevice != null)
                            {
                                // OTA updates for load devices go ahead only when the selected
                                // copter is an EHCopter.
                                if (this.SelectedCopterEty.Copter is EHCopter)
                                {
                                    // Shared container instance; its model, progress and target
                                    // load device are set before the dialog is shown.
                                    var vm = SimpleIoc.Default.GetInstance<OTAPanelViewModel>();
                                    vm.CopterModel = this.SelectedCopterEty;
                                    vm.Percent = 0;
                                    vm.SelectedLoadDevice = loadDevice;

                                    this.ShowOTAWin(e, vm);
                                }
                            }
                        }

                    }));
            }
        }

        #endregion

        #region ShowBatteryFirmwareCommand

        private ICommand _ShowBatBatteryFirmwareCommand;
        public ICommand ShowBatBatteryFirmwareCommand => _ShowBatBatteryFirmwareCommand ?? (_ShowBatBatteryFirmwareCommand = new RelayCommand<UIElement>(e =>
        {
            var copterModel = this.SelectedCopterEty;

            // With no selection, the null-conditional call skips the work; otherwise the model
            // receives the sender's window and true.
            copterModel?.DealWithBatteryProtectedForBat(Window.GetWindow(e), true);
        }));

        #endregion

        #region StartBatteryFirmwareFlashCommand

        private ICommand _StartBatBatteryFirmwareFlashCommand;
        public ICommand StartBatBatteryFirmwareFlashCommand
        {
            get
            {
                return _StartBatBatteryFirmwareFlashCommand ?? (_StartBatBatteryFirmwareFlashCommand = new RelayCommand(async () =>
                {
                    var copterModel = this.SelectedCopterEty;
                    // IsModifingBatteryProtectParam guards against overlapping writes. A click
                    // while a write is in flight is ignored until the flag is cleared again.
                    if (copterModel != null && copterModel.IsModifingBatteryProtectParam == false)
                    {
                        copterModel.IsModifingBatteryProtectParam = true;
                        try
                        {
                            // Writes 1 to BAT_PRO_EN, pauses briefly, then reads the value back.
                            // IsEnabledBatteryUpdate follows the value read from the copter, not
                            // the one written. Example: if the copter still reports 0, updates
                            // stay disabled.
                            await copterModel.Copter.SetParamAsync("BAT_PRO_EN", 1f);
                            await Task.Delay(50);
                            var isBattery = (await copterModel.Copter.GetParamAsync("BAT_PRO_EN"
                                , 2000)) ==
                                                       1f;
                            copterModel.IsEnabledBatteryUpdate = isBattery;
                        }
                        catch (TimeoutException)
                        {
                        }
                        // Reached after a completed read or a timeout, so the guard is released
                        // and the command can run again.
                        copterModel.IsModifingBatteryProtectParam = false;

                    }
                }));
            }
        }

        #endregion

        #region StopBatteryFirmwareFlashCommand

        private ICommand _StopBatBatteryFirmwareFlashCommand;
        public ICommand StopBatBatteryFirmwareFlashCommand
        {
            get
            {
                return _StopBatBatteryFirmwareFlashCommand ?? (_StopBatBatteryFirmwareFlashCommand = new RelayCommand(async () =>
                   {
                       var copterModel = this.SelectedCopterEty;
                       if (copterModel != null && copterModel.IsModifingBatteryProtectParam == false)
                       {
                           copterModel.IsModifingBatteryProtectParam = true;
                           try
                           {
                               // Same sequence with 0. isBattery is true only if the copter still
                               // reports 1 after the write, so a refused disable leaves updates
                               // enabled.
                               await copterModel.Copter.SetParamAsync("BAT_PRO_EN", 0f);
                               await Task.Delay(50);
                               var isBattery = (await copterModel.Copter.GetParamAsync("BAT_PRO_EN"
                                       , 2000)) ==
                                                          1f;
                               copterModel.IsEnabledBatteryUpdate = isBattery;
                           }
                           catch (TimeoutException)
                           {
                           }
                           // Releases the guard after success or a timeout, as in the start
                           // command.
                           copterModel.IsModifingBatteryProtectParam = false;

                       }
                   }));
            }
        }

        #endregion
        #region PowerOnVICommand

        private ICommand _PowerOnVICommand;
        public ICommand PowerOnVICommand
        {
            get
            {
                return _PowerOnVICommand ?? (_PowerOnVICommand =
                    new RelayCommand(async () =>
                    {
                        // Passes 1 as both command parameters to the auto-recharge helper.
                        await DoCommandForAutoRecharge(1, 1);
                    }));
            }
        }

        #endregion

        #region PowerOffVICommand

        private ICommand _PowerOffVICommand;
        public ICommand PowerOffVICommand
        {
            get
            {
                return _PowerOffVICommand ?? (_PowerOffVICommand =
                    new RelayCommand(async () =>
                    {
                        // Passes 0 as both command parameters to the auto-recharge helper.
                        await DoCommandForAutoRecharge(0, 0);
                    }));
            }
        }

        #endregion

        #endregion

        #region 构造

        #region CopterConfigViewModel构造函数

        /// <summary>
        /// 飞机配置视图模型构造函数
        /// </summary>
        public CopterConfigViewModel()
        {
            // The initial unsignaled state means a first wait blocks until Set is called.
            _gotOneParamSignal = new AutoResetEvent(false);
            // Registering with this instance as recipient lets Dispose remove both handlers with a
            // single Unregister call.
            MessengerInstance.Register<ChangedSpeedUnitMvvmMsg>(this, OnChangedSpeedUnit);
            MessengerInstance.Register<LocalCultureChangedMvvmMsg>(this, OnChangedLocalCulture);
        }

        #endregion

        #endregion

        #region 方法

        #region Dispose

        public void Dispose()
        {
            // Removes every messenger registration held for this instance, so speed-unit and
            // culture messages stop reaching it.
            MessengerInstance.Unregister(this);
        }

        #endregion

        #region ShowOTAWin

        /// <summary>
        /// The same dialog layout as OpenWinToUpdateFirmware, but for any view model. It returns
        /// the dialog result after detaching DataContext and Content, so the view releases the view
        /// model.
        /// </summary>
        bool? ShowOTAWin(UIElement sender, object viewModel)
        {
            Window win = Window.GetWindow(sender);
            if (win.Owner != null)
                win = win.Owner;
            var childWin = new FirmwareUpdateView { DataContext = viewModel };
            var parentWin = new WinCommon4()
            {
                Owner = win,
                Content = childWin,
                Icon = win.Icon,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                ResizeMode = ResizeMode.NoResize,
                Width = 500,
                SizeToContent = SizeToContent.Height,
            };
            var res = parentWin.ShowDialog();
            childWin.DataContext = null;
            parentWin.Content = null;
            return res;
        }

        #endregion

        #endregion

        #region 私有方法


        /// <summary>
        /// 根据p1和p2的值设置
        /// </summary>
        async Task DoCommandForAutoRecharge(int p1, int p2)
        {
            var m = SelectedCopterEty;
            if (m != null)
            {
                // Only a Vertex30 EHCopter with an inner copter receives
                // MAV_CMD_DO_SET_VTX_CHARGE, with p1 and p2 as the first two parameters and zeros
                // in the rest. Other EHCopter types get an informational message, and any other
                // selection does nothing.
                if (m.Copter is PrireRa.Copters.EHCopter && (m.Copter as PrireRa.Copters.EHCopter).InternalCopter != null)
                {
                    var target = (m.Copter as PrireRa.Copters.EHCopter).InternalCopter;
                    if ((m.Copter as PrireRa.Copters.EHCopter).CopterType == PrireRaCopterType.Vertex30)
                    {
                        await target.DoCommandAsync(MAV_CMD.MAV_CMD_DO_SET_VTX_CHARGE, p1, p2, 0, 0, 0, 0, 0);
                        // Returning here skips the message box below once the command has been
                        // sent.
                        return;
                    }
                    PrireRaMessageBox.Show("vertex20 and 30 can support.", "", PrireraMessageBoxButton.Close, PrireraMessageBoxImage.Information);
                }
            }
        }
        #region InnerCopter_GetLogDataEvent

        private void InnerCopter_GetLogDataEvent(string log)
        {
            // Prefixes each line with the local time. When the count exceeds 50 the oldest entry
            // is dropped, so the list holds at most 50. Example: the 51st line raises the count to
            // 51 and index 0 is removed.
            Logs.Add(string.Format("{0}--{1}", DateTime.Now, log));
            if (Logs.Count > 50)
            {
                Logs.RemoveAt(0);
            }
        }

        #endregion
        #region OnChangedSpeedUnit

        protected virtual void OnChangedSpeedUnit(ChangedSpeedUnitMvvmMsg e)
        {
            // Set raises the change notification, so bindings that format speeds by SpeedUnitType
            // refresh.
            this.SpeedUnitType = e.Type;
        }

        #endregion

        #region OnChangedLocalCulture

        /// <summary>
        /// local语言切换消息事件
        /// </summary>
        private void OnChangedLocalCulture(LocalCultureChangedMvvmMsg e)
        {
            // Set raises the change notification, so bindings that depend on LocalCulture refresh
            // when the language changes.
            LocalCulture = e.CultrueName;
        }

        #endregion

        #region Timer_Tick

        private void Timer_Tick(object sender, EventArgs e)
        {
            // Stopping and unsubscribing first makes the timeout act once per subscription. Then
            // both progress flags are cleared and the pending request is cancelled through the
            // token source.
            _timer.Stop();
            _timer.Tick -= Timer_Tick;
            IsGetParamListSuccess = false;
            IsGettingParam = false;
            _cancelTokenSource.Cancel();
            LogHelper.MainLog.Debug("异步向飞机请求参数设置超时。");
        }

        #endregion

        #endregion
    }
}
