/*
 * Drives a ball-camera gimbal on an EHCopter: it syncs the clock, reads SD-card and auto-record
 * state, sends record and photo commands, and streams yaw and pitch values over CAN while a
 * control is held. TryInit is the entry point; it runs after base initialisation, loads state with
 * _isLoadingUI raised so that property setters do not write back, and only then subscribes to
 * copter property changes. Every camera command takes the current Seq and advances it, so all
 * commands share one counter. Two timers share the same tick handlers and tell yaw from pitch by
 * the sender. Video is played through an ffplay-based host, and Dispose undoes the timer and
 * copter subscriptions.
 */
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.ViewModel;
using GalaSoft.MvvmLight.Command;
using System;
using System.ComponentModel;
using System.IO;
using System.Media;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    public class BallCameraControlViewModel : CameraControlViewModelBase
    {
        /// <summary>
        /// Sequence number for camera commands; starts at 2, and each command call uses the current
        /// value and then advances it by one through the Seq setter.
        /// </summary>
        private byte _Seq = 2;

        public byte Seq
        {
            get => _Seq;
            set
            {
                if (value > byte.MaxValue)
                {
                    value = 2;
                }
                Set(nameof(Seq), ref _Seq, value);
            }
        }


        private string _CameraStaues;

        /// <summary>
        /// Uses an inverted encoding: 0 means auto-record on, and any other value means off.
        /// </summary>
        private int _IsAutoRecording;

        /// <summary>
        /// Raised only while TryInit loads state, so that setting IsAutoRecording from the device
        /// does not trigger a write back to the device.
        /// </summary>
        private bool _isLoadingUI;

        /// <summary>
        /// Also acts as a guard: while true, SetIsAutoRecording ignores new requests instead of
        /// queuing them.
        /// </summary>
        private bool _IsWriting;

        private bool _IsReadRamError;

        private int _CameraSdCardTotalSize;

        public bool IsReadRamError
        {
            get => _IsReadRamError;
            set
            {
                Set(nameof(IsReadRamError), ref _IsReadRamError, value);
            }
        }

        public int CameraSdCardTotalSize
        {
            get => _CameraSdCardTotalSize;
            set
            {
                Set(nameof(CameraSdCardTotalSize), ref _CameraSdCardTotalSize, value);
                if (CameraSdCardRemainSize != 0 && CameraSdCardTotalSize != 0)
                {
                    // Example: total 8000 and remain 2000 give (1 - 2000/8000) * 100 = 75 percent
                    // used; if either size is 0 the previous percentage is left as it was.
                    IsUsedPercent = (1.0 - (double)CameraSdCardRemainSize / 1.0 / (double)CameraSdCardTotalSize) * 100.0;
                }
            }
        }

        private int _CameraSdCardRemainSize;

        public int CameraSdCardRemainSize
        {
            get => _CameraSdCardRemainSize;
            set
            {
                Set(nameof(CameraSdCardRemainSize), ref _CameraSdCardRemainSize, value);
                if (CameraSdCardRemainSize != 0 && CameraSdCardTotalSize != 0)
                {
                    IsUsedPercent = (1.0 - (double)CameraSdCardRemainSize / 1.0 / (double)CameraSdCardTotalSize) * 100.0;
                }
            }
        }

        private double _IsUsedPercent;

        public double IsUsedPercent
        {
            get => _IsUsedPercent;
            set
            {
                Set(nameof(IsUsedPercent), ref _IsUsedPercent, value);
            }
        }


        public bool IsWriting
        {
            get => _IsWriting;
            set
            {
                Set(nameof(IsWriting), ref _IsWriting, value);
            }
        }

        public int IsAutoRecording
        {
            get => _IsAutoRecording;
            set
            {
                // Set returns true only when the value actually changed, so assigning the same
                // value sends nothing to the device.
                if (Set(nameof(IsAutoRecording), ref _IsAutoRecording, value))
                {
                    SetIsAutoRecording(_IsAutoRecording == 0);
                }
            }
        }

        /// <summary>
        /// Writes CAM_AUTO_REC as 1 or 0 with a 1000 ms timeout, trying up to three times with a 50
        /// ms pause after each timeout; if all three time out, the request is dropped silently.
        /// </summary>
        private async void SetIsAutoRecording(bool isAuto)
        {
            if (!_isLoadingUI && !this.IsWriting)
            {
                this.IsWriting = true;
                for (int i = 1; i <= 3; i++)
                {
                    try
                    {
                        await SelectedCopterModel.Copter.SetParamAsync("CAM_AUTO_REC", isAuto ? 1 : 0, 1000);
                        break; // 成功后跳出循环
                    }
                    catch (TimeoutException)
                    {
                        await Task.Delay(50);
                    }
                     
                }
                this.IsWriting = false;
            }


        }

        public string CameraStaues
        {
            get => _CameraStaues;
            set
            {
                Set(nameof(CameraStaues), ref _CameraStaues, value);
            }
        }

        /// <summary>
        /// Reads CAM_AUTO_REC and then the SD-card sizes; a timeout on the parameter read is
        /// ignored, so the size query still runs.
        /// </summary>
        private async Task GetGimbalSDInfoAsync(EHCopter copter)
        {
            try
            {
                float info = await copter.GetParamAsync("CAM_AUTO_REC", 1500);

                // Above 0.1 counts as on and maps to 0, following the inverted IsAutoRecording
                // encoding; because TryInit raises _isLoadingUI, the setter's write-back is
                // skipped.
                IsAutoRecording = (info > 0.1) ? 0 : 1;
            }
            catch (TimeoutException)
            {
            }

            DoCameraCommandResult result = await copter.DoNewCameraCommandAsync(Seq++, NewCameraCommand.GET_RAW_RW_STATE);
            if (result == DoCameraCommandResult.成功)
            {
                // Integer division by 1024 rounds down, so a raw size below 1024 becomes 0.
                CameraSdCardTotalSize = copter.CameraSdCardTotalSize / 1024;
                CameraSdCardRemainSize = copter.CameraSdCardRemainSize / 1024;
                // A successful reply that reports a total size of 0 is still flagged as a read
                // error, but IsGettingSDInfoDone is set to true anyway.
                if (CameraSdCardTotalSize == 00)
                {
                    IsReadRamError = true;
                }
                IsGettingSDInfoDone = true;
            }
            else
            {
                IsReadRamError = true;
                IsGettingSDInfoDone = false;
            }
        }

        
        /// <summary>
        /// 开始录像到SD
        /// </summary>
        protected override async Task StartRecordVideoToSD()
        {
            LogHelper.MainLog.Debug("开始录像到SD");

            // The requesting flag is raised for the whole round trip; IsRecordingVideo changes
            // only when the reply is 成功, so a failed command leaves the previous state in place.
            RequestingForRecording = true;
            DoCameraCommandResult result = await SelectedCopterModel.Copter.DoNewCameraCommandAsync(Seq++, NewCameraCommand.START_VIDOE_REC);
            if (result == DoCameraCommandResult.成功)
            {
                IsRecordingVideo = true;
            }

            RequestingForRecording = false;
        }

        protected override async Task StoptRecordVideoToSD()
        {
            LogHelper.MainLog.Debug("停止录像到SD");
            RequestingForRecording = true;
            // Mirrors StartRecordVideoToSD, but clears IsRecordingVideo on success.
            DoCameraCommandResult result = await SelectedCopterModel.Copter.DoNewCameraCommandAsync(Seq++, NewCameraCommand.STOP_VIDOE_REC);
            if (result == DoCameraCommandResult.成功)
            {
                IsRecordingVideo = false;
            }

            RequestingForRecording = false;
        }

        protected override async Task TakePhotoToSD()
        {
            LogHelper.MainLog.Debug("拍照保存到SD");
            RequestingForTakingPhoto = true;
            DoCameraCommandResult result = await SelectedCopterModel.Copter.DoNewCameraCommandAsync(Seq++, NewCameraCommand.TAKEPICTURE);

            // The shutter sound is played only on a successful reply, so the user gets no feedback
            // when the command fails.
            if (result == DoCameraCommandResult.成功)
            {
                PlayTakePicSound();

            }

            RequestingForTakingPhoto = false;
        }

        /// <summary>
        /// Sends local time as a year byte plus a six-byte payload of month, day, hour, minute,
        /// second and a trailing 0; for example, 14:05:09 gives hour, minute and second bytes of
        /// 14, 5 and 9.
        /// </summary>
        private async Task SysnTimeAsync()
        {
            DateTime now = DateTime.Now;
            // The year is sent as an offset from 2000 and truncated to a byte.
            byte year = (byte)(now.Year - 2000);

            byte[] bytes = new byte[] { (byte)now.Month, (byte)now.Day, (byte)now.Hour, (byte)now.Minute, (byte)now.Second,0 };
            byte length = (byte)bytes.Length;

            await SelectedCopterModel.Copter.DoCameraAsync(Seq++, CameraCommand.CURRENT_TIME, year, length, bytes);
        }

        public BallCameraControlViewModel(SynchronizationContext uiContext,
           EHCopter.LoadDevice loadDevice)
            : base(uiContext, loadDevice)
        {
            IsShowAblum = false;

            _ipLastNum = 10;

            // Send blocks until the delegate has run on the UI context, so both timers exist and
            // are wired before the constructor returns.
            uiContext.Send(_ =>
            {
                _timerForYaw = new DelayProcessDispatcherTimer();
                _timerForPitch = new DelayProcessDispatcherTimer();

                // Both timers use identical settings and the same two handlers; the handlers
                // compare the sender with _timerForYaw to choose the channel.
                _timerForYaw.DelayTryTimes = 40u;
                _timerForYaw.Interval = TimeSpan.FromMilliseconds(200);
                _timerForYaw.DelayInterval = TimeSpan.FromMilliseconds(100);
                _timerForYaw.Tick += Timer_Tick;
                _timerForYaw.DelayTickedAfterStopped += Timer_DelayTickedAfterStopped;

                _timerForPitch.DelayTryTimes = 40u;
                _timerForPitch.Interval = TimeSpan.FromMilliseconds(200);
                _timerForPitch.DelayInterval = TimeSpan.FromMilliseconds(100);
                _timerForPitch.Tick += Timer_Tick;
                _timerForPitch.DelayTickedAfterStopped += Timer_DelayTickedAfterStopped;
            }, null);
        }

        public override async Task<bool> TryInit(CopterModel copterModel, CancellationToken token)
        {
            // The order matters: the time sync, the optional CAN sync query and the SD read all
            // use the copter that base.TryInit has just selected.
            if (await base.TryInit(copterModel, token))
            {
                await SysnTimeAsync();

                EHCopter copter = copterModel.Copter as EHCopter;
                if (copter != null)
                {
                    if (IsAllowedEnabledSecondaryChannel)
                    {
                        // Passing bSet false sends a query only, so this reads the current sync
                        // state without changing it.
                        await DoCANGimbalSyncStatus(false);
                    }

                    _isLoadingUI = true;
                    
                    await GetGimbalSDInfoAsync(copter);

                    _isLoadingUI = false;

                    // The subscription is made after the initial load and is removed in Dispose.
                    copter.PropertyChanged += Copter_PropertyChanged;
                }

                if (LoadControlViewModelBase.TryGetDevicePreIP(copterModel, _ipLastNum, out string ip) || copterModel.Copter is FakeCopter)
                {
                    ServiceNode serverNode;
                    this._strUrl = IsConnectedExtranetServer(copterModel, out serverNode)
                        ? string.Format(serverNode.ImageServerURLFormat, copterModel.RequestCopterID)
                        : $"rtmp://{ip}:5554/live/ch1_0.sdp";
                    // The player may already exist, in which case its Source is switched on the UI
                    // thread; otherwise _strUrl is picked up later by RefreshImageAsync.
                    RunOnUIThread(() =>
                    {
                        if (this._procHostPlayer != null)
                        {
                            this._procHostPlayer.Source = this._strUrl;
                        }
                    });
                }

                return true;
            }
            else
            {
                return false;
            }
        }

        protected void Copter_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ICopter currCopter = sender as ICopter;
            // Only CameraStatus changes are handled, and only three status values; any other
            // status leaves CameraStaues and the recording flags untouched.
            if (e.PropertyName.Equals(nameof(ICopter.CameraStatus)))
            {
                CameraStatusType status = currCopter.CameraStatus;
                switch (status)
                {
                    case CameraStatusType.CAMERA_STATUS_VIDEO_SAVING:
                        CameraStaues = "录像在保存";
                        IsRecordingVideo = false;
                        IsRecordMode = false;
                        break;
                    case CameraStatusType.CAMERA_STATUS_ERROR:
                        CameraStaues = "sd卡错误";
                        
                        IsRecordingVideo = false;
                        IsRecordMode = false;
                        break;
                    case CameraStatusType.CAMERA_STATUS_VIDEO_RECORDING:
                       
                        CameraStaues = "正在录像";
                        IsRecordMode = true;
                        IsRecordingVideo = true;
                        break;
                }
            }
        }

       

        private ushort _YawChannelOnTransfered;

        public ushort YawChannelOnTransfered
        {
            get => _YawChannelOnTransfered;
            set
            {
                Set(nameof(YawChannelOnTransfered), ref _YawChannelOnTransfered, value);
               
            }
        }

        private ushort _PitchChannelOnTransfered;

        public ushort PitchChannelOnTransfered
        {
            get => _PitchChannelOnTransfered;
            set
            {
                Set(nameof(PitchChannelOnTransfered), ref _PitchChannelOnTransfered, value);
               
            }
        }

        /// <summary>
        /// Builds the 8-byte CAN payload: the ushort's bytes in BitConverter's platform byte order
        /// at the front, with zeros after them. On a little-endian machine, 300 becomes 44, 1, 0,
        /// 0, 0, 0, 0, 0.
        /// </summary>
        private static void ConstructDataBytesForSending(ushort refValue, out byte[] bytes)
        {
            bytes = new byte[8];

            byte[] tmpBytes = System.BitConverter.GetBytes(refValue);
            Array.Copy(tmpBytes, bytes, tmpBytes.Length);
        }

        private DelayProcessDispatcherTimer _timerForYaw;

        private DelayProcessDispatcherTimer _timerForPitch;

        /// <summary>
        /// Fires for both timers; comparing the sender with _timerForYaw selects the yaw or the
        /// pitch value.
        /// </summary>
        private async void Timer_Tick(object sender, EventArgs e)
        {
            await SendForIntervalData(sender == _timerForYaw);
        }

        private async Task SendForIntervalData(bool isYawContorlling)
        {
            // The model is read once into a local so the null check and later use see the same
            // instance even if the selection changes.
            var tmpModel = SelectedCopterModel;
            if (tmpModel == null) return;

            EHCopter nowCopter = tmpModel.Copter as EHCopter;
            if (nowCopter == null) return;

            byte infoType;
            ConstructDataBytesForSending(isYawContorlling ? YawChannelOnTransfered : PitchChannelOnTransfered, out byte[] bytes);
            // Info type 37 carries the yaw value and 36 carries the pitch value.
            infoType = isYawContorlling ? (byte)37 : (byte)36;

            await nowCopter.GetCANDataAsync(infoType, bytes, bytes.Length);
        }

        /// <summary>
        /// Sends one more value from the stopped timer, using the same path as a regular tick.
        /// </summary>
        private async void Timer_DelayTickedAfterStopped(object sender, EventArgs e)
        {
            await SendForIntervalData(sender == _timerForYaw);
        }

       
        private bool _IsSyncPTZByDoubleCAN;

        public bool IsSyncPTZByDoubleCAN
        {
            get => _IsSyncPTZByDoubleCAN;
            set
            {
                Set(nameof(IsSyncPTZByDoubleCAN), ref _IsSyncPTZByDoubleCAN, value);
            }
        }

        private bool _IsBusyForCANStatusGettingOrSetting;

        public bool IsBusyForCANStatusGettingOrSetting
        {
            get => _IsBusyForCANStatusGettingOrSetting;
            set
            {
                Set(nameof(IsBusyForCANStatusGettingOrSetting), ref _IsBusyForCANStatusGettingOrSetting, value);
            }
        }
        private bool? _IsCANGimbalSyncOn;
        /// <summary>
        /// Null means unknown: it is set to null while a request is pending, and it stays null if
        /// the reply is missing or malformed.
        /// </summary>
        public bool? IsCANGimbalSyncOn
        {
            get => _IsCANGimbalSyncOn;
            set
            {
                Set(nameof(IsCANGimbalSyncOn), ref _IsCANGimbalSyncOn, value);
            }
        }

        /// <summary>
        /// When bSet is true, requests sync mode 2 with isEnabled as the flag; when false, sends
        /// mode 3 as a query. Both use CAN info type 112 with a 5000 ms timeout.
        /// </summary>
        private async Task DoCANGimbalSyncStatus(bool bSet, bool isEnabled = true)
        {
            var tmpModel = SelectedCopterModel;
            if (tmpModel == null) return;

            EHCopter nowCopter = tmpModel.Copter as EHCopter;
            if (nowCopter == null) return;

            // 因为不清楚具体什么时候一次性下指令过前后两次时间间隔过小问题
            if (IsBusyForCANStatusGettingOrSetting)
                return;

            IsBusyForCANStatusGettingOrSetting = true;

            this.IsCANGimbalSyncOn = null;

            byte[] sendBytes = new byte[]
            {
                0,
                bSet ? (byte)2 : (byte)3,
                isEnabled ? (byte)1 : (byte)0,
                0,0,0,0,0
            };

            // ConfigureAwait(false) means the rest of the method, including the property sets, may
            // run off the UI thread.
            byte[] recvBytes = await nowCopter.GetCANDataAsync((byte)112, sendBytes, sendBytes.Length, 5000).ConfigureAwait(false);

            // A reply is accepted only if it has more than 3 bytes, echoes 112 in byte 0, and has
            // 2 or 3 in byte 1; byte 2 equal to 1 then means sync is on.
            if (recvBytes != null && recvBytes.Length > 3
               && recvBytes[0] == (byte)112)
            {
                if (recvBytes[1] == 2 || recvBytes[1] == 3)
                {
                    this.IsCANGimbalSyncOn = recvBytes[2] == (byte)1;
                }
            }

            // Cleared on every path that reached the request, so a later call can proceed even
            // after a failed reply.
            IsBusyForCANStatusGettingOrSetting = false;
        }

        ICommand _PreviewMouseDownOnTransferedYawCommand;

        public ICommand PreviewMouseDownOnTransferedYawCommand
        {
            // The command is created once on first access and cached; it starts the yaw timer only
            // when it is not already running and the copter is an EHCopter.
            get { return _PreviewMouseDownOnTransferedYawCommand ?? (_PreviewMouseDownOnTransferedYawCommand = new RelayCommand(() =>
            {
                if (SelectedCopterModel != null &&
                        (SelectedCopterModel.Copter is EHCopter)
                        && !_timerForYaw.IsEnabled)
                {
                    _timerForYaw.Start();
                }
            })); }
        }

        ICommand _PreviewMouseUpOnTransferedYawCommand;

        public ICommand PreviewMouseUpOnTransferedYawCommand
        {
            get { return _PreviewMouseUpOnTransferedYawCommand ?? (_PreviewMouseUpOnTransferedYawCommand = new RelayCommand(() =>
            {
                // Stops with true here, while Dispose stops with false.
                _timerForYaw.Stop(true);
            })); }
        }

        ICommand _PreviewMouseDownOnTransferedPitchCommand;
        public ICommand PreviewMouseDownOnTransferedPitchCommand
        {
            // Lazily created and cached in the same way as the yaw command, but it starts the
            // pitch timer.
            get { return _PreviewMouseDownOnTransferedPitchCommand ?? (_PreviewMouseDownOnTransferedPitchCommand = new RelayCommand(() =>
            {
                if (SelectedCopterModel != null &&
                        (SelectedCopterModel.Copter is EHCopter)
                        && !_timerForYaw.IsEnabled)
                {
                    _timerForPitch.Start();
                }
            })); }
        }

        ICommand _PreviewMouseUpOnTransferedPitchCommand;

        public ICommand PreviewMouseUpOnTransferedPitchCommand
        {
            get { return _PreviewMouseUpOnTransferedPitchCommand ?? (_PreviewMouseUpOnTransferedPitchCommand = new RelayCommand(() =>
            {
                _timerForPitch.Stop(true);
            })); }
        }

        private string _strUrl;

        protected override void PlayerHost_NeededProcessFilename(object sender, PrireRa.ImageControl.ProcNeededProcessFilenameEventArgs e)
        {
            // The URL is lowercased before parsing, so the scheme comparison below is
            // case-insensitive.
            Uri uri = new Uri(e.URL.ToLower());
            string scheme = uri.Scheme;

            // Only RTSP and RTMP URLs are routed to ffplay.exe in the application base directory;
            // other schemes keep whatever filename the event already carried.
            if (scheme == "rtsp" || scheme == "rtmp")
            {
                e.Filename = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ffplay.exe");
            }
            e.IsTryToAddAppToFirewallIsNeeded = true;
        }


        private ICommand _CANGimbalSyncClickCommand;

        public ICommand CANGimbalSyncClickCommand
        {
            get
            {
                // Expects the CheckBox itself as the command parameter; IsChecked.Value requires
                // the box to be in a checked or unchecked state, not indeterminate.
                return _CANGimbalSyncClickCommand ?? (_CANGimbalSyncClickCommand = new RelayCommand<System.Windows.Controls.CheckBox>(async e =>
                {
                    await DoCANGimbalSyncStatus(true, e.IsChecked.Value);
                }));
            }
        }

      

        protected override async void DelayReloadTimer_Tick(object sender, EventArgs e)
        {
            // Only RTSP streams are handled here; RTMP and other URLs fall through to the base
            // reload logic.
            if (this._strUrl.ToLower().StartsWith("rtsp"))
            {
                // Snapshots the player so that all the checks and calls below use the same
                // instance.
                var tmp = new { playerView = this._procHostPlayer };
                if (IsOpened 
                    && tmp.playerView != null 
                    && ((ICopterStatus)SelectedCopterModel.Copter).IsConnected)
                {
                    // Each tick does one step: if the player process is running it is killed,
                    // followed by a one-second wait; otherwise playback is started on the UI
                    // thread.
                    if (tmp.playerView.PlayerHost.IsProcessRunning)
                    {
                        tmp.playerView.PlayerHost.Kill();

                        await Task.Delay(1000);
                    }
                    else
                    {
                        RunOnUIThread(async () =>
                        {
                            await tmp.playerView.PlayerHost.StartProcessAndPlay(tmp.playerView.Source);
                        });
                    }
                }
                // The timer is stopped after every RTSP tick, whichever branch ran.
                if (sender is System.Windows.Threading.DispatcherTimer timer)
                {
                    timer.Stop();
                }
            }
            else
            {
                base.DelayReloadTimer_Tick(sender, e);
            }
        }

        /// <summary>
        /// The base class is disposed first; then both timers are stopped and their handlers
        /// detached, and the copter subscription made in TryInit is removed.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            _timerForYaw.Stop(false);
            _timerForYaw.Tick -= Timer_Tick;
            _timerForYaw.DelayTickedAfterStopped -= Timer_DelayTickedAfterStopped;

            _timerForPitch.Stop(false);
            _timerForPitch.Tick -= Timer_Tick;
            _timerForPitch.DelayTickedAfterStopped -= Timer_DelayTickedAfterStopped;

            EHCopter killCopter = SelectedCopterModel?.Copter as EHCopter;
            if (killCopter != null)
            {
                killCopter.PropertyChanged -= Copter_PropertyChanged;
            }
        }

        protected override PrireRa.ImageControl.ProcessPlayHostBase OnCreatePlayHost()
        {
            return new FFPlayPlayerHost();
        }

        /// <summary>
        /// Clears the source and sets it again to force the player to reconnect; the 200 ms and 800
        /// ms waits space out the two changes and hold the caller until the new source has had time
        /// to start.
        /// </summary>
        public override async Task RefreshImageAsync()
        {
            var tmp = new { playerView = this._procHostPlayer };
            if (tmp.playerView != null)
            {
                tmp.playerView.Source = null;
                await Task.Delay(200);
                tmp.playerView.Source = this._strUrl;
                await Task.Delay(800);
            }
        }
    }
}
