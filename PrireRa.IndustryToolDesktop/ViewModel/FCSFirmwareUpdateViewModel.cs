/*
 * Drives a flight-controller firmware update dialog. On load it reads the aircraft's bootloader
 * version and opens the bootloader tab or the firmware tab, and its commands pick a file and send
 * it down one of three paths: zip packages through CopterUpdater over the cable, .bin files by
 * wireless file transfer, or an online download of firmware and parameter settings. Every path
 * reports through Result, Percent, SelectedTabIndex and IsUpdatedSuccessfully, and IsProcessing
 * stops a second run from starting. A cable update can pause on an AutoResetEvent until USB
 * messages show the aircraft's serial port removed and plugged back in.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using PrireRa.FileTransfer;
using GalaSoft.MvvmLight.Command;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.Copters;
using System.Net.Http;
using System.Windows.Forms;
using PrireRa.IndustryToolDesktop.Views;
using GalaSoft.MvvmLight.Messaging;

using PrireRa.IndustryToolDesktop.Models;
using System.Threading.Tasks;
using PrireRa.Communication;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PrireRa.IndustryToolDesktop.Views.AlertView;
using PrireRa.UserToolkit.Lib;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    /// <summary>
    /// FCS固件更新视图模型
    /// </summary>
    public class FCSFirmwareUpdateViewModel : FirmwareUpdateViewModelBase
    {
        #region Fields

        // 是否拔插后数据线，供更新控制板时等待“拔插”状态转换之用
        private bool _hasUnplugin;
        /// <summary>
        /// Set when the aircraft's serial port reappears. It and _hasUnplugin must both be true
        /// before the waiting updater is released, and both are cleared at the start of each update
        /// run.
        /// </summary>
        private bool _hasPlugin;

        /// <summary>
        /// Created unsignaled. CopterUpdater_NeedConfirmOutside waits on it and
        /// OnComUnpluginOrPlugin sets it. Being auto-reset, each Set releases one wait and then
        /// closes again, while a Set with nobody waiting stays pending so a later WaitOne returns
        /// at once.
        /// </summary>
        private readonly AutoResetEvent _signalUnpluginAndPlugin;
        /// <summary>
        /// One updater per view model. Its progress and confirmation events are hooked in the
        /// constructor and unhooked in Dispose.
        /// </summary>
        private readonly PrireRa.UserToolkit.Lib.CopterUpdater _copterUpdater;

        /// <summary>
        /// Backing fields for the lazily built commands. Each getter creates its command on first
        /// read and returns the same instance afterwards.
        /// </summary>
        private ICommand _ViewLoadedCommand;
        private ICommand _ViewUnloadedCommand;
        private ICommand _OpenFileDialogCommand;
        private ICommand _UpdateFirmwareCommand;
        private ICommand _ReupdateFirmwareCommand;

        // 固件更新
        private ICommand _SelectedBLFileComand;
        /// <summary>
        /// Backing fields for the bootloader tab's start and cancel commands, built lazily like the
        /// others.
        /// </summary>
        private ICommand _StartBLUpdatingCommand;
        private ICommand _CancelBLUpdatingCommand;

        // PID参数
        private bool _IsDownloadingParamSettings;
        /// <summary>
        /// Mirrors the last value from the internet checker event. It stays false until that event
        /// first fires, so UpdateFirmwareOnline reports offline before then.
        /// </summary>
        private bool _isOnline;
        /// <summary>
        /// Bootloader image used by StartBLUpdatingCommand. It is set from the file dialog, or
        /// replaced with the bundled file by CheckIfBlNeededUpdatingAsync.
        /// </summary>
        private string _blFilename;
        /// <summary>
        /// False when CheckIfBlNeededUpdatingAsync has picked the bundled bootloader file itself,
        /// which happens for major version 2 or when the configured version cannot be read.
        /// </summary>
        private bool _IsAllowSelectBlBinCustom;
        /// <summary>
        /// Text form "major.minor.patch" of the bootloader version read on load, or null when the
        /// aircraft gave no version.
        /// </summary>
        private string _CurrBLVersion;

        /// <summary>
        /// 是否正在下载参数设置项
        /// </summary>
        public bool IsDownloadingParamSettings
        {
            get
            {
                return _IsDownloadingParamSettings;
            }
            set
            {
                // Set only stores the value and raises a property change when it differs from the
                // current one.
                this.Set(nameof(IsDownloadingParamSettings), ref _IsDownloadingParamSettings, value);
            }
        }

        /// <summary>
        /// Exposes the updater created in the constructor.
        /// </summary>
        public PrireRa.UserToolkit.Lib.CopterUpdater CopterUpdater => _copterUpdater;
        public bool IsAllowSelectBlBinCustom
        {
            get
            {
                return _IsAllowSelectBlBinCustom;
            }
            set
            {
                this.Set(nameof(IsAllowSelectBlBinCustom), ref _IsAllowSelectBlBinCustom, value);
            }
        }

        public string CurrBLVersion
        {
            get
            {
                return _CurrBLVersion;
            }
            set
            {
                this.Set(nameof(CurrBLVersion), ref _CurrBLVersion, value);
            }
        }

        #endregion

        #region Commands

        public override ICommand ViewLoadedCommand
        {
            get
            {
                // The owner chain is climbed so that later child dialogs can be owned by and
                // centred on the outer window. The window stays disabled while the bootloader
                // version is queried, so no command can start meanwhile.
                return _ViewLoadedCommand ?? (_ViewLoadedCommand = new RelayCommand<UIElement>(async e =>
                {
                    var window = Window.GetWindow(e);
                    this.winParent = window;
                    // With an owner present, winParent moves to it, then on to its owner when
                    // there is one, stopping after two levels.
                    if (this.winParent.Owner != null)
                    {
                        this.winParent = this.winParent.Owner;
                        this.winParent = this.winParent.Owner ?? this.winParent;
                    }
                    
                    // Results of any earlier run are cleared before the check, so the tabs start
                    // from a clean state.
                    Result = FirmwareUpdateResult.None;
                    IsUpdatedSuccessfully = false;
                    window.IsEnabled = false;

                    // True opens tab 0 for the bootloader update. False, or null (no version
                    // reply, or an aircraft type that is not queried), opens firmware tab 1.
                    var result = await CheckIfBlNeededUpdatingAsync();
                    if (result.HasValue && result.Value)
                    {
                        IsBootloaderUpdating = true;
                        SelectedTabIndex = 0;
                    }
                    else
                    {
                        IsBootloaderUpdating = false;
                        SelectedTabIndex = 1;
                    }
                    
                    window.IsEnabled = true;
                }, false));
            }
        }

        public override ICommand ViewUnloadedCommand
        {
            get
            {
                // Reopens the aircraft link when the view closes if it is down, since the update
                // paths disconnect it while the aircraft reboots.
                return _ViewUnloadedCommand ?? (_ViewUnloadedCommand = new RelayCommand(async () =>
                {
                    if(!CopterModel.Copter.IsConnected)
                    {
                        await CopterModel.Copter.ConnectAsync();
                    }
                }, false));
            }
        }

        public override ICommand OpenFileDialogCommand
        {
            get
            {
                return _OpenFileDialogCommand ?? (_OpenFileDialogCommand = new RelayCommand(() =>
                {
                    // Over a serial port connection only .hex and .bin are offered. On other
                    // connections the BIN entry also matches *.eh2 and a ZIP entry is added.
                    var isSerialPortConnection = CopterModel?.Copter?.Connection is SerialPortConnection
                             ? true
                             : false;
                    OpenFileDialog openFileDialog = new OpenFileDialog
                    {
                        Filter = "HEX |*.hex;|BIN |*.bin" +
                            (isSerialPortConnection ? string.Empty : ";*.eh2;|ZIP|*.zip")
                        ,
                        Multiselect = false
                    };

                    // Only a confirmed choice replaces FirmwareFilename; cancelling keeps the
                    // earlier selection.
                    if (openFileDialog.ShowDialog() == DialogResult.OK)
                    {
                        FirmwareFilename = openFileDialog.FileName;
                        IsSelectedTheFile = true;
                    }
                }, false));
            }
        }

        public override ICommand UpdateFirmwareCommand
        {
            get
            {
                // Dispatches on the lower-cased extension. A .zip goes to the cable update with no
                // parameter file, and a .bin goes to the wireless update only after the bootloader
                // check below. Any other extension, including .hex, does nothing here.
                return _UpdateFirmwareCommand ?? (_UpdateFirmwareCommand = new RelayCommand<UIElement>(async e =>
                {
                    if (string.IsNullOrEmpty(FirmwareFilename)) return;
                    var extension = Path.GetExtension(FirmwareFilename).ToLower();
                    if (extension == ".zip")
                    {
                        if(File.Exists(FirmwareFilename)) {
                            this.UpdateFirmwareByUsbCable(FirmwareFilename, null);
                        }
                        
                    }
                    else if (extension == ".bin")
                    {
                        if (!string.IsNullOrEmpty(FirmwareFilename) && File.Exists(FirmwareFilename))
                        {
                            var ehcopter = CopterModel.Copter as PrireRa.Copters.EHCopter;
                            if (ehcopter != null)
                            {
                                // The bootloader version is asked for first. With no reply an
                                // error message is shown and nothing is sent.
                                var currBlVersion = await ehcopter.RequestBootLoaderVersionAsync(1000);
                                if (currBlVersion.HasValue)
                                {
                                    uint v1, v2, v3;
                                    // The .bin is sent only when the bootloader major version is 2
                                    // or more. For example, 0x2107 splits into 2.1.7 and passes,
                                    // while a major of 1 sends nothing and shows no message.
                                    GetBootloaderByUint(currBlVersion.Value, out v1, out v2, out v3);
                                    if (v1 >= 2)
                                    {
                                        UpdateFirmwareByWireless(FirmwareFilename);
                                    }
                                }
                                else
                                {
                                    PrireRaMessageBox.Show(App.LangMgr.GetResource("FCSFirmwareUpdateViewModel_BlNotUpdated_Tips"), string.Empty, PrireraMessageBoxButton.Close, PrireraMessageBoxImage.Error, null, "", "", "");
                                }
                            }
                        }

                    }
                }, false));
            }
        }

        public override ICommand ReUpdateFirmwareCommand
        {
            get
            {
                // Cancels any file transfer still running on an EHCopter, then runs the normal
                // update command again. The null argument does no harm because that handler never
                // reads its parameter.
                return _ReupdateFirmwareCommand ?? (_ReupdateFirmwareCommand = new RelayCommand<UIElement>(e =>
                {
                    var ehCopter2 = CopterModel.Copter as PrireRa.Copters.EHCopter;
                    ehCopter2?.CancelFileSending();
                    UpdateFirmwareCommand.Execute(null);
                }, false));
            }
        }

        public ICommand SelectedBLFileComand
        {
            get
            {
                // Only stores the chosen path in _blFilename. The update itself starts from
                // StartBLUpdatingCommand.
                return _SelectedBLFileComand ?? (_SelectedBLFileComand = new RelayCommand(() =>
                {
                    OpenFileDialog openFileDialog = new OpenFileDialog
                    {
                        Filter = "BIN |*.bin",
                        Multiselect = false
                    };

                    if (openFileDialog.ShowDialog() == DialogResult.OK)
                    {
                        _blFilename = openFileDialog.FileName;
                    }
                }, false));
            }
        }

        public override ICommand StartBLUpdatingCommand
        {
            get
            {
                return _StartBLUpdatingCommand ?? (_StartBLUpdatingCommand = new RelayCommand<UIElement>(e =>
                {
                    // Needs a chosen file that still exists on disk; otherwise an error message is
                    // shown instead of starting.
                    if (!string.IsNullOrEmpty(_blFilename) && File.Exists(_blFilename))
                    {
                        UpdateBootloaderByWireless(_blFilename);
                    }
                    else
                    {
                        PrireRaMessageBox.Show(App.LangMgr.GetResource("请先选择一个bin文件"), string.Empty, PrireraMessageBoxButton.Close, PrireraMessageBoxImage.Error, null, "", "", "");
                    }
                }, false));
            }
        }

        public override ICommand CancelBLUpdatingCommand
        {
            get
            {
                // Closes the hosting dialog with a false DialogResult, which the caller of
                // ShowDialog receives as false.
                return _CancelBLUpdatingCommand ?? (_CancelBLUpdatingCommand = new RelayCommand<UIElement>(e =>
                {
                    var window = Window.GetWindow(e);
                    if (window != null)
                    {
                        window.DialogResult = false;
                        window.Close();
                    }
                }, false));
            }
        }

        #endregion

        #region Constructors

        public FCSFirmwareUpdateViewModel()
        {
            // The handshake event starts unsignaled, so the first wait blocks until both USB
            // events have been seen.
            _signalUnpluginAndPlugin = new AutoResetEvent(false);
            this._copterUpdater = new PrireRa.UserToolkit.Lib.CopterUpdater();
            // Updater progress, updater confirmation requests and internet state all feed this
            // view model's properties. Dispose removes these three subscriptions.
            CopterUpdater.UpdateProgressChanged += CopterUpdater_UpdateProgressChanged;
            CopterUpdater.NeedConfirmOutside += CopterUpdater_NeedConfirmOutside;
            SystemEnvir.InternetChecker.ConnectionStateChanged += InternetChecker_ConnectionStateChanged;
            // USB device messages from the Messenger feed the unplug/replug handshake in
            // OnComUnpluginOrPlugin.
            Messenger.Default.Register<USBDriveStateChangedEventArgs>(
                this, 
                OnComUnpluginOrPlugin);
        }
        #endregion

        #region Methods

        /// <summary>
        /// 资源释放
        /// </summary>
        public override void Dispose()
        {
            // After the base is disposed, the constructor's handlers are removed, so the updater
            // and the internet checker no longer reach this instance through their events.
            base.Dispose();
            CopterUpdater.UpdateProgressChanged -= CopterUpdater_UpdateProgressChanged;
            CopterUpdater.NeedConfirmOutside -= CopterUpdater_NeedConfirmOutside;
            SystemEnvir.InternetChecker.ConnectionStateChanged -= InternetChecker_ConnectionStateChanged;
        }

        /// <summary>
        /// 在线更新固件
        /// </summary>
        private void UpdateFirmwareOnline()
        {
            // Online path: downloads firmware through CopterUpdater. If firmware was written, it
            // waits for the reboot, reconnects, and downloads and restores parameter settings. The
            // work runs on a thread-pool task tied to a fresh _cancelTokenSource.
            if (IsProcessing)
                return;
            if (!_isOnline)
            {
                Result = FirmwareUpdateResult.FailedBecauseOfOffline;
            }
            else
            {
                Result = FirmwareUpdateResult.None;
                IsProcessing = true;
                // Clearing both plug flags makes each run demand a fresh unplug and replug before
                // a blocked confirmation is released.
                _hasUnplugin = _hasPlugin = false;
                _cancelTokenSource = new CancellationTokenSource();
                Task.Run(async () =>
                {
                    try
                    {
                        var ehCopter = CopterModel.Copter;
                        Result = FirmwareUpdateResult.DownloadingFirmware;
                        FirmwareUpdateResult result =
                            await CopterUpdater.DownloadFirmwareAsync(ehCopter, _cancelTokenSource.Token);
                        Result = result;
                        // When the download reports AlreadyUpToDate, nothing is written and that
                        // result stays on screen.
                        if (Result == FirmwareUpdateResult.AlreadyUpToDate)
                        {
                        }
                        else
                        {
                            Result = FirmwareUpdateResult.UpdatingFirmware;
                            result = await CopterUpdater.UpdateFirmwareAsync(ehCopter, _cancelTokenSource);
                            // Percent is reset before the write result is handled. The progress
                            // handler tops out at 99, so 100 is set here only once the reboot
                            // begins.
                            Percent = 0;
                            if(result == FirmwareUpdateResult.AlreadyUpToDate)
                            {
                                Result = result;
                            }
                            // 刷新成功需要重启
                            else if (result == FirmwareUpdateResult.WritedDone)
                            {
                                this.CopterUpdater.ClearParamRestorationStatus();
                                Result = FirmwareUpdateResult.Rebooting;
                                await ehCopter.DisconnectAsync();
                                Percent = 100;
                                // A 5 s pause lets the aircraft go down before reconnecting. Each
                                // connect that throws IOException waits 500 ms and tries again,
                                // with no retry limit, until the token is cancelled.
                                await Task.Delay(5000, _cancelTokenSource.Token);
                                while (true)
                                {
                                    try
                                    {
                                        await ehCopter.ConnectAsync();
                                        break;
                                    }
                                    catch (IOException)
                                    {
                                        await Task.Delay(500, _cancelTokenSource.Token);
                                    }
                                }

                                // 配置参数
                                ConfigParamsByDownload(_cancelTokenSource);
                            }
                            // 刷新失败
                            else
                            {
                                Result = result;
                            }
                        }
                        IsProcessing = false;
                    }
                    catch (TaskCanceledException)
                    {
                        // Cancellation only ends processing and leaves Result as it was. An
                        // HttpRequestException is logged and reported as FailedToDownloadFirmware.
                        IsProcessing = false;
                    }
                    catch (HttpRequestException hre)
                    {
                        LogHelper.MainLog.Error(hre);
                        IsProcessing = false;
                        Result = FirmwareUpdateResult.FailedToDownloadFirmware;
                    }
                }, _cancelTokenSource.Token);
            }
        }

        private Nullable<bool> ShowUpdatingBLView()
        {
            // Builds a 500-wide modal dialog hosting the bootloader-needs-update view, centred on
            // winParent. winParent must already have been set by ViewLoadedCommand.
            var winCommon4 = new WinCommon4
            {
                Owner = winParent,
                Content = new FirmwareUpdateBlNeedUpdateView(),
                Icon = winParent.Icon,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                ResizeMode = ResizeMode.NoResize,
                Width = 500,
                SizeToContent = SizeToContent.Height
            };
            // ShowDialog blocks until the window closes and returns its DialogResult, which this
            // method passes back unchanged.
            var result = winCommon4.ShowDialog();
            // Clearing Content after the dialog closes detaches the view from the window.
            winCommon4.Content = null;
            return result;
        }

        /// <summary>
        /// 通过USB数据线安装固件
        /// </summary>
        /// <param name="filename">固件文件名</param>
        private async void UpdateFirmwareByUsbCable(string filename, string paramSettingFileName)
        {
            // Cable path: validates the file and may back up calibration parameters. It then has
            // CopterUpdater write the firmware, drives the reboot and reconnect, and restores
            // parameters. The sequence is awaited inside Task.Run, so the catches below also
            // receive cancellations and timeouts raised there.
            if (IsProcessing) return;
            if (string.IsNullOrEmpty(filename) || !File.Exists(filename))
            {
                Result = FirmwareUpdateResult.FailedNoFirmwareFileSelected;
                return;
            }

            Result = FirmwareUpdateResult.None;
            IsProcessing = true;
            _hasUnplugin = _hasPlugin = false;
            // Every delay and wait in this run uses this new cancellation source, so cancelling it
            // ends the run through the TaskCanceledException handler.
            _cancelTokenSource = new CancellationTokenSource();
            try
            {
                var isOldFsUpdatedToNewFs = false;
                var ehCopter2 = CopterModel.Copter as PrireRa.IndustryToolDesktop.Models.EHCopter2;
                Result = FirmwareUpdateResult.DownloadingFirmware;
                SelectedTabIndex = 2;

                uint firmVersion;
                // The switch to new firmware is detected only on an aircraft not already reporting
                // IsNewFCS, by reading "version" from the file. A value of 0x05000000 or higher
                // (decimal text "83886080") sets isOldFsUpdatedToNewFs, which later forces a reset
                // and a second reboot.
                if(!ehCopter2.IsNewFCS && TryGetFirmwareVersion(filename, out firmVersion))
                {
                    if(firmVersion >= 0x05000000u)
                    {
                        isOldFsUpdatedToNewFs = true;
                    }
                }

                await Task.Run(async () =>
                {
                    // bat时六旋翼备份参数
                    ParamModel[] paramBackups = null;
                    // Parameters are backed up only for that switch on these four aircraft types.
                    // The backup returns null unless HARDWARE reads 14, and the restore later
                    // needs that array to be non-null.
                    if(isOldFsUpdatedToNewFs
                        &&
                        (
                            ehCopter2.CopterType == PrireRaCopterType.H120
                            || ehCopter2.CopterType == PrireRaCopterType.H120_3rd
                            || ehCopter2.CopterType == PrireRaCopterType.SEU2
                            || ehCopter2.CopterType == PrireRaCopterType.GX4
                    ))
                    {
                        paramBackups = await BackupParamsForBat(ehCopter2);
                    }

                    FirmwareUpdateResult result = await this.CopterUpdater.UpdateFirmwareAsync(ehCopter2,
                            filename,
                            _cancelTokenSource);
                    Percent = 0;
                    if (result == FirmwareUpdateResult.AlreadyUpToDate)
                    {
                        Result = result;
                    }
                    // 刷新成功需要重启
                    else if (result == FirmwareUpdateResult.WritedDone)
                        //固件下载完成后立即断电(或断开通信连接), UI界面显示为下载完成;
                        //重启后由于固件解压是最后一步, 若在重启期间突然断电, 则下次启动时固件刷新失败.
                        //故在UI界面上禁止此种情况发生
                    {
                        // The restore status is cleared first. The aircraft is then disconnected,
                        // reset to its initial state after 100 ms, and given 5 s to restart. It is
                        // reconnected with a wait for a firmware version, so later steps talk to
                        // the new firmware. Progress stays at 99 throughout.
                        this.CopterUpdater.ClearParamRestorationStatus();
                        Result = FirmwareUpdateResult.Rebooting;
                        Percent = 99;
                        await ehCopter2.DisconnectAsync();
                        await Task.Delay(100, _cancelTokenSource.Token);
                        ehCopter2.ResetToInitState();
                        await Task.Delay(5000, _cancelTokenSource.Token);
                        await ConnectAndWaitUnitRebooted(ehCopter2, _cancelTokenSource, true);
                        try
                        {
                            Result = FirmwareUpdateResult.RestoringParamSetting;

                            // A switch to the new firmware needs one more cycle before the backup
                            // is written: reset, disconnect, a 10 s wait, and a second reconnect
                            // with a version wait.
                            if (isOldFsUpdatedToNewFs)
                            {
                                await ehCopter2.ResetCopter();
                                await ehCopter2.DisconnectAsync();
                                await Task.Delay(10000, _cancelTokenSource.Token);
                                await ConnectAndWaitUnitRebooted(ehCopter2, _cancelTokenSource, true);

                                // bat时六旋翼还原参数
                                if(
                                    (
                                        ehCopter2.CopterType == PrireRaCopterType.H120
                                        || ehCopter2.CopterType == PrireRaCopterType.H120_3rd
                                        || ehCopter2.CopterType == PrireRaCopterType.SEU2
                                        || ehCopter2.CopterType == PrireRaCopterType.GX4
                                    )
                                    && paramBackups != null
                                )
                                {
                                    await this.RestoreParamForBat(ehCopter2, paramBackups);
                                }
                            }
                            // 恢复参数设置
                            else if(!string.IsNullOrEmpty(paramSettingFileName))
                            {
                                await ConfigParams(paramSettingFileName, _cancelTokenSource);
                            }

                            Percent = 100;
                            Result = FirmwareUpdateResult.Succeeded;
                            SelectedTabIndex = 4;
                            // The PID parameter model is replaced to match IsNewFCS as reported
                            // after the reboot.
                            if(ehCopter2.IsNewFCS)
                            {
                                CopterModel.PIDParams = new NewPIDParams();
                            }
                            else
                            {
                                CopterModel.PIDParams = new OldPIDParams();
                            }
                        }
                        catch (TimeoutException)
                        {
                            // The firmware is already written when this timeout happens, so it is
                            // reported as a parameter recovery failure rather than as a failed
                            // update.
                            Result = FirmwareUpdateResult.FailedRecoveriedParams;
                        }
                        
                    }
                    // 刷新失败
                    else
                    {
                        Result = result;
                    }
                    IsProcessing = false;
                });
            }
            catch (TaskCanceledException)
            {
                // Cancellation raised by any delay or wait in the run is reported as UpdateCancel.
                Result = FirmwareUpdateResult.UpdateCancel;
                IsProcessing = false;
            }
            catch (TimeoutException ex)
            {
                // A timeout not caught by the inner restore handler ends on the result tab as
                // Failed.
                LogHelper.MainLog.Error(ex);
                Result = FirmwareUpdateResult.Failed;
                SelectedTabIndex = 4;
                IsProcessing = false;
            }
        }

        /// <summary>
        /// Wireless firmware path: sends the .bin as FileType.Killer with 300000 and the shared
        /// _progress reporter, then waits for the aircraft to come back before reporting success.
        /// Once the try is entered, the finally clears IsProcessing.
        /// </summary>
        private async void UpdateFirmwareByWireless(string filename)
        {
            if (IsProcessing)
                return;
            Result = FirmwareUpdateResult.None;
            IsProcessing = true;
            var ehCopter = CopterModel.Copter as EHCopter;
            if (ehCopter == null)
                return;
            SelectedTabIndex = 2;
            try
            {
                FileTransferResult result =
                    await
                        ehCopter.SendFileAsync(FileType.Killer, filename, 300000,
                                _progress);
                if (result != FileTransferResult.Succeeded)
                {
                    // Only NotSupportWhileFlying keeps its own result. Every other failed transfer
                    // is shown on the result tab as FailedWhileUploading.
                    Result = result == FileTransferResult.NotSupportWhileFlying
                        ? FirmwareUpdateResult.NotSupportWhileFlying
                        : FirmwareUpdateResult.FailedWhileUploading;
                    IsUpdatedSuccessfully = false;
                    SelectedTabIndex = 4;
                }
                else
                {
                    // Tab 3 is shown while the aircraft restarts.
                    SelectedTabIndex = 3;
                    // 延时
                    await Task.Delay(10000);
                    // 等待重启
                    {
                        // Reboot detection: after a fixed 10 s wait, the heartbeat counter is
                        // sampled, then polled every 200 ms until 5 more heartbeats arrive (e.g.
                        // from 120 to 125). Success is shown 3 s after that.
                        var heartbeatBeginning = ehCopter.HeartbeatCount;

                        while (ehCopter.HeartbeatCount - heartbeatBeginning < 5)
                        {
                            await Task.Delay(200);
                        }
                        await Task.Delay(3000);
                    }
                    Result = FirmwareUpdateResult.Succeeded;
                    SelectedTabIndex = 4;
                    Percent = 100;
                    IsUpdatedSuccessfully = true;
                }
            }
            finally
            {
                IsProcessing = false;
            }
        }

        /// <summary>
        /// Wireless bootloader path: the same transfer as the firmware path but with
        /// FileType.BootLoader. After a successful send it waits only 3 s, with no heartbeat check.
        /// </summary>
        private async void UpdateBootloaderByWireless(string filename)
        {
            if (IsProcessing)
                return;
            Result = FirmwareUpdateResult.None;
            IsProcessing = true;
            IsBootloaderUpdating = true;
            var ehCopter = CopterModel.Copter as PrireRa.Copters.EHCopter;
            if (ehCopter != null)
            {
                SelectedTabIndex = 2;
                try
                {
                    FileTransferResult result =
                        await
                            ehCopter.SendFileAsync(FileType.BootLoader, filename,
                                    300000,
                                    _progress);
                    if (result != FileTransferResult.Succeeded)
                    {
                        Result = result == FileTransferResult.NotSupportWhileFlying
                            ? FirmwareUpdateResult.NotSupportWhileFlying
                            : FirmwareUpdateResult.FailedWhileUploading;
                        IsUpdatedSuccessfully = false;
                    }
                    else
                    {
                        await Task.Delay(3000);
                        Result = FirmwareUpdateResult.Succeeded;
                        IsUpdatedSuccessfully = true;
                        Percent = 100;
                    }
                    SelectedTabIndex = 4;
                }
                finally
                {
                    IsProcessing = false;
                }
            }
            else if (CopterModel.Copter is FakeCopter)
            {
                // Simulated transfer for a FakeCopter: 20 steps of 500 ms each add 5 to Percent,
                // e.g. 0 to 100 over 10 s, and success is reported after one more second.
                SelectedTabIndex = 2;
                for (int i = 0; i < 20; i++)
                {
                    await Task.Delay(500);
                    Percent += 5;
                }
                await Task.Delay(1000);
                Result = FirmwareUpdateResult.Succeeded;
                IsUpdatedSuccessfully = true;
                Percent = 100;
                IsProcessing = false;
                SelectedTabIndex = 4;
            }
        }

        /// <summary>
        /// 通过下载配置文件配置参数
        /// </summary>
        private async void ConfigParamsByDownload(CancellationTokenSource cts)
        {
            // Polls every 500 ms, cancellable through cts, until the aircraft is connected again
            // after the reboot.
            while (!CopterModel.Copter.IsConnected)
            {
                await Task.Delay(500, cts.Token);
            }
            try
            {
                Result = FirmwareUpdateResult.DownloadingParamSetting;
                // Downloads the parameter settings, then restores with a null file name, where
                // ConfigParams passes a local file.
                await CopterUpdater.DownloadParamSettingsAsync(cts.Token);
                Result = FirmwareUpdateResult.RestoringParamSetting;
                await CopterUpdater.RestoreParamsAsync(null, cts);
                Result = FirmwareUpdateResult.Succeeded;
                IsUpdatedSuccessfully = true;
                SelectedTabIndex = 4;
            }
            catch (HttpRequestException hre)
            {
                // Only an HTTP failure maps to FailedToDownloadParamSetting. Success also sets
                // IsUpdatedSuccessfully and moves to the result tab.
                LogHelper.MainLog.Error(hre);
                Result = FirmwareUpdateResult.FailedToDownloadParamSetting;
            }
        }

        /// <summary>
        /// Returns a Task, unlike ConfigParamsByDownload, so the cable path awaits the restore and
        /// a TimeoutException from it reaches the handler there.
        /// </summary>
        private async Task ConfigParams(string fileName, CancellationTokenSource cts)
        {
            while (!CopterModel.Copter.IsConnected)
            {
                await Task.Delay(500, cts.Token);
            }
            await CopterUpdater.RestoreParamsAsync(fileName, cts);
        }

        /// <summary>
        /// Retries ConnectAsync every 500 ms while it throws InvalidOperationException or
        /// IOException; any other exception propagates. With bUnitGetFirmVersion true, it then
        /// polls until FirmwareVersion has a value, so the caller knows the rebooted firmware is
        /// answering.
        /// </summary>
        private async Task ConnectAndWaitUnitRebooted(
            EHCopter2 ehCopter,
            CancellationTokenSource cts,
            bool bUnitGetFirmVersion
        )
        {
            #region 等待连接
            while (true)
            {
                try
                {
                    await ehCopter.ConnectAsync();
                    break;
                }
                catch (InvalidOperationException)
                {
                    await Task.Delay(500, cts.Token);
                }
                catch (IOException)
                {
                    await Task.Delay(500, cts.Token);
                }
            }
            #endregion

            #region 等待获取飞行器版本号
            if(bUnitGetFirmVersion)
            {
                while (!ehCopter.FirmwareVersion.HasValue)
                {
                    await Task.Delay(500, cts.Token);
                }
                await Task.Delay(10, cts.Token);
            }
            #endregion
        }

        /// <summary>
        /// Parses the whole file as JSON and reads the top-level property named "version"
        /// (nameof(version)). Its string form must be a decimal uint; otherwise the method returns
        /// false with version 0. A file that is not JSON makes JObject.Parse throw to the caller.
        /// </summary>
        private static bool TryGetFirmwareVersion(string firmwareFilename, out uint version)
        {
            var jObject = JObject.Parse(File.ReadAllText(firmwareFilename));
            var jVersion = jObject[nameof(version)];
            if(null != jVersion)
            {
                return uint.TryParse(jVersion.Value<string>(), out version);
            }
            else
            {
                version = 0u;
                return false;
            }
        }
        /// <summary>
        /// Splits a packed bootloader version: bits 12 and up give the first number, bits 8–11 the
        /// second, and bits 0–7 the third. For example, 0x2107 gives 2, 1 and 7.
        /// </summary>
        private static void GetBootloaderByUint(uint value, out uint firstNum, out uint secondNum, out uint thirdNum)
        {
            firstNum = (value & 0xfffff000) >> 12;
            secondNum = (value >> 8) & 0x000000f;
            thirdNum = (value & 0x000000ff);
        }

        /// <summary>
        /// Returns null, which later skips the restore, when HARDWARE is not 14 or any read times
        /// out. Otherwise all 18 parameters are read one at a time in list order.
        /// </summary>
        private async Task<ParamModel[]> BackupParamsForBat(EHCopter2 copter)
        {
            try
            {
                float hw = await copter.GetParamAsync("HARDWARE");
                if (hw != 14f)
                {
                    return null;
                }

                // Order matters because RestoreParamForBat reads this array by index. Indices 0–2
                // hold the TEMP_BOOST values, 3–5 IMU_01_BIAS, 6–8 IMU_02_BIAS, 9–11 IMU_MAG_BIAS,
                // and 12–17 the serial numbers.
                ParamModel[] sixParamSettingss = new ParamModel[]{
                    new ParamModel{Name = "IMU_01_TEMP_BOOST"},
                    new ParamModel{Name = "IMU_02_TEMP_BOOST"},
                    new ParamModel{Name = "IMU_03_TEMP_BOOST"},
                    new ParamModel{Name = "IMU_01_BIAS_X"},
                    new ParamModel{Name = "IMU_01_BIAS_Y"},
                    new ParamModel{Name = "IMU_01_BIAS_Z"},
                    new ParamModel{Name = "IMU_02_BIAS_X"},
                    new ParamModel{Name = "IMU_02_BIAS_Y"},
                    new ParamModel{Name = "IMU_02_BIAS_Z"},
                    new ParamModel{Name = "IMU_MAG_BIAS_X"},
                    new ParamModel{Name = "IMU_MAG_BIAS_Y"},
                    new ParamModel{Name = "IMU_MAG_BIAS_Z"},
                    new ParamModel{Name = "IMU_02_SERIAL_NUMB"},
                    new ParamModel{Name = "ESC_SERIAL_NUMB_01"},
                    new ParamModel{Name = "ESC_SERIAL_NUMB_02"},
                    new ParamModel{Name = "ESC_SERIAL_NUMB_03"},
                    new ParamModel{Name = "ESC_SERIAL_NUMB_04"},
                    new ParamModel{Name = "IMU_01_SERIAL_NUMB"}
                };
                for (int i = 0; i < sixParamSettingss.Length; i++)
                {
                    var param = sixParamSettingss[i];
                    param.Value = await copter.GetParamAsync(param.Name);
                }
                return sixParamSettingss;
            }
            catch (TimeoutException)
            {
                return null;
            }
        }

        // bat导致静态误差的参数还原
        private async Task RestoreParamForBat(EHCopter2 copter, ParamModel[] backupParams)
        {
            // Writes only if HARDWARE still reads 14, the array has at least 18 entries, and every
            // value used as a divisor (indices 3–5 and 9–11) is non-zero.
            var hw = await copter.GetParamAsync("HARDWARE");
            if (hw == 14f)
            {
                if (backupParams.Length >= 18 &&
                    backupParams[4].Value != 0f &&
                    backupParams[3].Value != 0f &&
                    backupParams[5].Value != 0f &&
                    backupParams[10].Value != 0f &&
                    backupParams[9].Value != 0f &&
                    backupParams[11].Value != 0f
                )
                {
#region 通过SetParamAndWaitReturn方式改静态误差

                    // Each pair of writes sets a parameter first to the negated quotient of two
                    // backed-up values, then to a backed-up value, all chosen by array index. With
                    // index 1 = 2 and index 4 = 4, IMU_01_TEMP_BOOST is written as -0.5 and then
                    // as 4. Reordering the backup list changes what lands where.
                    await copter.SetParamAsync("IMU_01_TEMP_BOOST", -backupParams[1].Value / backupParams[4].Value);
                    await copter.SetParamAsync("IMU_02_TEMP_BOOST", -backupParams[0].Value / backupParams[3].Value);
                    await copter.SetParamAsync("IMU_03_TEMP_BOOST", -backupParams[2].Value / backupParams[5].Value);
                    await copter.SetParamAsync("IMU_01_TEMP_BOOST", backupParams[4].Value);
                    await copter.SetParamAsync("IMU_02_TEMP_BOOST", backupParams[3].Value);
                    await copter.SetParamAsync("IMU_03_TEMP_BOOST", backupParams[5].Value);
                    await copter.SetParamAsync("IMU_01_BIAS_X", -backupParams[7].Value / backupParams[10].Value);
                    await copter.SetParamAsync("IMU_01_BIAS_Y", -backupParams[6].Value / backupParams[9].Value);
                    await copter.SetParamAsync("IMU_01_BIAS_Z", -backupParams[8].Value / backupParams[11].Value);
                    await copter.SetParamAsync("IMU_01_BIAS_X", backupParams[10].Value);
                    await copter.SetParamAsync("IMU_01_BIAS_Y", backupParams[9].Value);
                    await copter.SetParamAsync("IMU_01_BIAS_Z", backupParams[11].Value);
                    // The remaining writes copy backed-up values by index, once each.
                    await copter.SetParamAsync("IMU_02_BIAS_X", backupParams[12].Value);
                    await copter.SetParamAsync("IMU_02_BIAS_Y", backupParams[13].Value);
                    await copter.SetParamAsync("IMU_02_BIAS_Z", backupParams[14].Value);
                    await copter.SetParamAsync("IMU_MAG_BIAS_X", backupParams[15].Value);
                    await copter.SetParamAsync("IMU_MAG_BIAS_Y", backupParams[16].Value);
                    await copter.SetParamAsync("IMU_MAG_BIAS_Z", backupParams[17].Value);
#endregion
                }
            }
        }

        #endregion

        #region Classes Methods calling Right

        /// <summary>
        /// 升级进度变化响应
        /// </summary>
        private void CopterUpdater_UpdateProgressChanged(object sender, PrireRa.UserToolkit.Lib.FirmwareUpdateProgressEventArgs e)
        {
            // Scales the updater's percent by 0.99 and truncates, so 50 shows as 49 and 100 as 99.
            // The last point is left for the steps that follow the write.
            Percent = (int)(e.Percent * 0.99);
            Status = e.Flag;
        }

        /// <summary>
        /// 需要对外部确认的响应
        /// </summary>
        private void CopterUpdater_NeedConfirmOutside(object sender, PrireRa.UserToolkit.Lib.NeedConfirmOutsideEventArgs e)
        {
            // Shows the unplug/replug prompt. For an EHCopter it blocks the thread that raised the
            // event until OnComUnpluginOrPlugin signals, so the updater does not go on until both
            // USB events are seen. Other aircraft types continue at once.
            Result = FirmwareUpdateResult.WaitingForUnpluginAndPlugin;
            if (CopterModel.Copter is PrireRa.Copters.EHCopter)
                _signalUnpluginAndPlugin.WaitOne();
            Result = FirmwareUpdateResult.UpdatingFirmware;
        }

        /// <summary>
        /// 监听USB设备是否已拔出
        /// </summary>
        private void OnComUnpluginOrPlugin(USBDriveStateChangedEventArgs e)
        {
            // Counts messages only while an update runs, and only for an EHCopter on a serial port
            // with a matching port name and device type UsbToPort. Removal and arrival may come in
            // either order and each is counted once. After both, every further matching message
            // sets the event again.
            if (IsProcessing && CopterModel != null)
            {
                var ehCopter = CopterModel.Copter as PrireRa.Copters.EHCopter;
                if (ehCopter != null && ehCopter.Connection is SerialPortConnection)
                {
                    // 串口号
                    if (e.Name == (ehCopter.Connection as SerialPortConnection).PortName
                        && e.DeviceType == DeviceType.UsbToPort)
                    {
                        if(e.ChangedType == DeviceChangedType.RevmoveComplete
                            && !_hasUnplugin
                        )
                        {
                            _hasUnplugin = true;
                        }
                        else if (e.ChangedType == DeviceChangedType.Arrival
                            && !_hasPlugin)
                        {
                            _hasPlugin = true;
                        }

                        if (_hasUnplugin && _hasPlugin)
                            _signalUnpluginAndPlugin.Set();
                    }
                }
            }
        }

        /// <summary>
        /// 网络连接改变
        /// </summary>
        private void InternetChecker_ConnectionStateChanged(bool value)
        {
            // Called by the internet checker with the new state. _isOnline is private, and
            // UpdateFirmwareOnline is its only reader.
            _isOnline = value;
        }
        #endregion
        /// <summary>
        /// Returns true when the bootloader is older than the configured BootloaderFwFileVersion,
        /// and false when equal or newer. It returns null when the aircraft is neither EHCopter nor
        /// FakeCopter or gives no version. Parts compare in order, so 2.1.7 against a configured
        /// 2.1.9 gives true, and against 2.0.9 gives false.
        /// </summary>
        private async Task<Nullable<bool>> CheckIfBlNeededUpdatingAsync()
        {
            var copter = CopterModel.Copter as PrireRa.Copters.EHCopter;
            if (copter != null)
            {
                var value = await copter.RequestBootLoaderVersionAsync(1000);
                if (value.HasValue)
                {
                    uint v = value.Value;
                    uint v1, v2, v3;
                    GetBootloaderByUint(v, out v1, out v2, out v3);
                    this.CurrBLVersion = $"{v1}.{v2}.{v3}";
                    try
                    {
                        // Any exception while reading, splitting or parsing the configured value,
                        // including fewer than three parts, falls to the catch. The catch picks
                        // the bundled file and decides by major version alone: below 2 needs an
                        // update.
                        string[] values = ConfigHelper.ReadKeyValue("BootloaderFwFileVersion")
                                .Split('.');
                        var bv1 = int.Parse(values[0]);
                        var bv2 = int.Parse(values[1]);
                        var bv3 = int.Parse(values[2]);

                        // Major version 2 fixes the file to the bundled bl-01-00-07.bin under Bin
                        // and locks custom selection; any other major allows choosing a file.
                        if (v1 == 2)
                        {
                            this._blFilename = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Bin", "bl-01-00-07.bin");
                            this.IsAllowSelectBlBinCustom = false;
                        }
                        else
                        {
                            this.IsAllowSelectBlBinCustom = true;
                        }
                        if (v1 < bv1)
                        {
                            return true;
                        }
                        else if (v1 == bv1)
                        {
                            if (v2 < bv2)
                            {
                                return true;
                            }
                            else if (v2 == bv2)
                            {
                                return v3 < bv3;
                            }
                        }

                        return false;
                    }
                    catch
                    {
                        this._blFilename = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Bin", "bl-01-00-07.bin");
                        this.IsAllowSelectBlBinCustom = false;
                        return v1 < 2;
                    }
                }
                else
                {
                    // With no version reply, the displayed version is cleared and the method falls
                    // through to null.
                    this.CurrBLVersion = null;
                }
            }
            else if (CopterModel.Copter is FakeCopter) {
                // A FakeCopter always reports that an update is needed, after a 1 s delay.
                await Task.Delay(1000);
                return true;
            }
            return null;
        }
    }
}
