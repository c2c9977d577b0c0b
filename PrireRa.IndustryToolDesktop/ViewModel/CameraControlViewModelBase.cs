/*
 * Wraps a process-hosted video player in a camera view model: player events switch the IsBuffering
 * flag and start timers that later restart the stream. Recording state drives a one-second timer
 * that counts elapsed time and blinks a red dot. The SD-card actions are abstract members that
 * derived classes supply. TryInit must succeed before any player event arrives, since that is
 * where the player is created and its handlers are attached. Dispose stops the timers, detaches
 * those handlers and calls Kill on the host.
 */
using PrireRa.Copters;
using static PrireRa.Copters.EHCopter;
using PrireRa.ImageControl;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Managers;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.Views;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    public abstract class CameraControlViewModelBase : PTZAsAllStatusSupportedControlViewModelBase
    {
        #region 牵涉到通道的内容
        private bool _RequestingForTakingPhoto;
        private bool _IsRecordingVideo;
        private bool _RequestingForRecording;
        private bool _IsRecordMode;
        private bool _IsShowRecordRedPoint;
        private DateTime _RecordTime;
        private bool _IsShowAblum;
        protected UIElement _ImageView;
        private bool _IsOpened;
        private bool _IsShouldShowImage;
        protected ProcessPlayHostPlayer _procHostPlayer;
        private bool _IsShowedControlViewOnImage;
        private bool _IsAllowedPhotoWhenRecording;
        private byte _SDPercent;
        private ushort _Capacity;
        private bool _IsGettingSDInfoDone;
        private SDState _SDState;
        /// <summary>
        /// Fires on a thread-pool thread every second while IsRecordingVideo is true; its setter
        /// starts and stops it.
        /// </summary>
        protected readonly System.Timers.Timer _recordingTimer;
        /// <summary>
        /// Has no interval set in the constructor: each handler that starts it sets one first (2000
        /// or 5000 ms). The tick stops it, so it fires once per start.
        /// </summary>
        protected readonly System.Timers.Timer _delayReloadTimer;
        /// <summary>
        /// DispatcherTimer, so its tick runs on the UI dispatcher thread.
        /// </summary>
        protected readonly System.Windows.Threading.DispatcherTimer _bufferShowTimer;
        /// <summary>
        /// Chooses which scheme GetServiceImageURLFormat prefers: RTMP when true, RTSP over TCP
        /// when false.
        /// </summary>
        protected bool _isSupportedRtmp;


        public abstract Task RefreshImageAsync();
        /// <summary>
        /// Runs inside the synchronous UI-context send in TryInit, so the host is built on the UI
        /// thread. If it returns null, no player events are attached.
        /// </summary>
        protected abstract ProcessPlayHostBase OnCreatePlayHost();
        protected abstract Task StartRecordVideoToSD();

        protected abstract Task StoptRecordVideoToSD();

        protected abstract Task TakePhotoToSD();

        protected abstract void PlayerHost_NeededProcessFilename(object sender, ProcNeededProcessFilenameEventArgs e);
        #endregion

        #region 牵涉到UI界面的内容
        public bool IsShowRecordRedPoint { get => _IsShowRecordRedPoint; set => Set(ref _IsShowRecordRedPoint, value); }

        public bool IsShowAblum { get => _IsShowAblum; set => Set(ref _IsShowAblum, value); }

        /// <summary>
        /// While recording, a new value is dropped with no change notification, so the mode cannot
        /// switch in the middle of a recording.
        /// </summary>
        public bool IsRecordMode
        {
            get => _IsRecordMode;
            set
            {
                if (IsRecordingVideo) return;
                Set(ref _IsRecordMode, value);
            }
        }

        public bool RequestingForTakingPhoto { get => _RequestingForTakingPhoto; set => Set(ref _RequestingForTakingPhoto, value); }

        public bool RequestingForRecording { get => _RequestingForRecording; set => Set(ref _RequestingForRecording, value); }

        public DateTime RecordTime { get => _RecordTime;set=>Set(ref _RecordTime, value); }

        public bool IsRecordingVideo
        {
            get => _IsRecordingVideo;
            set
            {
                // Set returns true only on an actual change, so assigning the same value again
                // neither restarts the timer nor replays a sound.
                if (Set(ref _IsRecordingVideo, value))
                {
                    if (_IsRecordingVideo)
                    {
                        // The time is reset to DateTime.MinValue so the display counts from zero;
                        // after three timer ticks it reads 00:00:03.
                        RecordTime = default(DateTime);
                        IsShowRecordRedPoint = true;
                        _recordingTimer.Start();
                        PlayStartRecordingSound();
                    }
                    else
                    {
                        _recordingTimer.Stop();
                        IsShowRecordRedPoint = false;
                        PlayStopRecordingSound();
                    }
                }
            }
        }

        public virtual UIElement ImageView { get => _ImageView; set => Set(ref _ImageView, value); }

        public bool IsOpened { get => _IsOpened; set => Set(ref _IsOpened, value); }

        public bool IsShouldShowImage { get => _IsShouldShowImage; set => Set(ref _IsShouldShowImage, value); }

        public bool IsShowedControlViewOnImage { get => _IsShowedControlViewOnImage; set => Set(ref _IsShowedControlViewOnImage, value); }

        /// <summary>
        /// Only derived classes decide whether a photo may be taken during a recording.
        /// </summary>
        public bool IsAllowedPhotoWhenRecording { get => _IsAllowedPhotoWhenRecording; protected set => Set(ref _IsAllowedPhotoWhenRecording, value); }

        public ushort Capacity { get => _Capacity; set => Set(ref _Capacity, value); }

        public byte SDPercent { get => _SDPercent; set => Set(ref _SDPercent, value); }

        public bool IsGettingSDInfoDone { get => _IsGettingSDInfoDone; set => Set(ref _IsGettingSDInfoDone, value); }

        public SDState SDState { get => _SDState; set => Set(ref _SDState, value); }

        private ICommand _StartRecordVideoToSDCommand;
        public ICommand StartRecordVideoToSDCommand
        {
            // The command is created on the first read and then cached, so every binding shares
            // one instance. It has no CanExecute predicate, so it is always enabled.
            get => _StartRecordVideoToSDCommand ?? (_StartRecordVideoToSDCommand = new RelayCommand(async () =>
            {
                await StartRecordVideoToSD();
            }));
        }

        private ICommand _StoptRecordVideoToSDCommand;
        public ICommand StoptRecordVideoToSDCommand
        {
            get => _StoptRecordVideoToSDCommand ?? (_StoptRecordVideoToSDCommand = new RelayCommand(async () =>
            {
                await StoptRecordVideoToSD();
            }));
        }

        private ICommand _TakePhotoToSDCommand;
        public ICommand TakePhotoToSDCommand
        {
            get => _TakePhotoToSDCommand ?? (_TakePhotoToSDCommand = new RelayCommand(async () =>
            {
                await TakePhotoToSD();
            }));
        }

        private ICommand _OpenAblumCommand;
        public ICommand OpenAblumCommand
        {
            get => _OpenAblumCommand ?? (_OpenAblumCommand = new RelayCommand(() =>
            {
                OpenAblum();
            }));
        }
        #endregion

        #region 构造函数和Dispose函数
        /// <summary>
        /// IsOpened and IsShowedControlViewOnImage start true through their backing fields, so no
        /// change notification is raised during construction.
        /// </summary>
        public CameraControlViewModelBase(System.Threading.SynchronizationContext uiContext, LoadDevice loadDevice) : base(uiContext, loadDevice)
        {
            _IsOpened = true;
            _IsShowedControlViewOnImage = true;
            _recordingTimer = new System.Timers.Timer();
            _delayReloadTimer = new System.Timers.Timer();
            _bufferShowTimer = new System.Windows.Threading.DispatcherTimer();

            _recordingTimer.Interval = 1000;
            _recordingTimer.Elapsed += RecordingTimer_Tick;

            // The buffering indicator is cleared 10 seconds after the most recent lost frame if no
            // frame arrives first.
            _bufferShowTimer.Interval = TimeSpan.FromSeconds(10);
            _bufferShowTimer.Tick += BufferShowTimer_Tick;

            _delayReloadTimer.Elapsed += DelayReloadTimer_Tick;
        }

        /// <summary>
        /// The player is set up only when the base initialisation succeeds. Send blocks until the
        /// delegate has run on the UI thread, so _procHostPlayer is assigned before the null check
        /// below. The firmware check runs there too because it may show a message box.
        /// </summary>
        public async override Task<bool> TryInit(CopterModel copterModel, CancellationToken token)
        {
            bool result;
            if (result = await base.TryInit(copterModel, token))
            {
                SelectedCopterModel = copterModel;
                _uiContext.Send(e =>
                {
                    _procHostPlayer = new ProcessPlayHostPlayer
                    {
                        PlayerHost = OnCreatePlayHost()
                    };
                    CheckIfWarningFirmwareNotMatchFC(copterModel);
                }, null);
                // ImageView is assigned even when the host is null; only the event wiring is
                // skipped.
                if (_procHostPlayer != null && _procHostPlayer.PlayerHost != null)
                {
                    _procHostPlayer.PlayerHost.Playing += PlayerHost_Playing;
                    _procHostPlayer.PlayerHost.Exited += PlayerHost_Exited;
                    _procHostPlayer.PlayerHost.GotFrame += PlayerHost_GotFrame;
                    _procHostPlayer.PlayerHost.LostFrame += PlayerHost_LostFrame;
                    _procHostPlayer.PlayerHost.ErrorOccured += PlayerHost_ErrorOccured;
                    _procHostPlayer.PlayerHost.TimeoutReached += PlayerHost_TimeoutReached;
                    _procHostPlayer.PlayerHost.NeededProcessFilename += PlayerHost_NeededProcessFilename;
                }
                ImageView = _procHostPlayer;
            }
            return result;
        }

        /// <summary>
        /// Timers are stopped and handlers detached before Kill, so no tick or player event reaches
        /// this instance after disposal.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            _recordingTimer.Elapsed -= RecordingTimer_Tick;
            _recordingTimer.Stop();
            _bufferShowTimer.Tick -= BufferShowTimer_Tick;
            _bufferShowTimer.Stop();
            _delayReloadTimer.Stop();
            _delayReloadTimer.Elapsed -= DelayReloadTimer_Tick;
            if (_procHostPlayer != null)
            {
                var playHost = _procHostPlayer.PlayerHost;
                if (playHost != null)
                {
                    playHost.Playing -= PlayerHost_Playing;
                    playHost.Exited -= PlayerHost_Exited;
                    playHost.GotFrame -= PlayerHost_GotFrame;
                    playHost.LostFrame -= PlayerHost_LostFrame;
                    playHost.ErrorOccured -= PlayerHost_ErrorOccured;
                    playHost.NeededProcessFilename -= PlayerHost_NeededProcessFilename;
                    playHost.TimeoutReached -= PlayerHost_TimeoutReached;
                    playHost.Kill();
                }
            }
            MessengerInstance.Unregister(this);
        }
        #endregion

        
        protected virtual void OpenAblum()
        {
            // Photos live in an "Image" folder under the application directory. It is created if
            // missing so that Explorer has something to select.
            string dirPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Image");

            if (!Directory.Exists(dirPath))
            {
                Directory.CreateDirectory(dirPath);
            }
            System.Diagnostics.Process.Start("Explorer", "/select," + dirPath + "\\");
        }

        /// <summary>
        /// Each sound is queued on the UI thread at the highest voice priority.
        /// </summary>
        protected void PlayTakePicSound() => RunOnUIThread(() => VoiceHelper.Speaker.SpeakAudioFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Sounds", "takepic.wav"), VoicePriority.Highest));
        protected void PlayStartRecordingSound() => RunOnUIThread(() => VoiceHelper.Speaker.SpeakAudioFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Sounds", "startrecording.wav"), VoicePriority.Highest));
        protected void PlayStopRecordingSound() => RunOnUIThread(() => VoiceHelper.Speaker.SpeakAudioFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Sounds", "stoprecording.wav"), VoicePriority.Highest));

        /// <summary>
        /// Compares the copter firmware with a per-type threshold, and the load device version,
        /// split into main and sub parts, with 1.4. If the copter is at or above the threshold
        /// while the device is below 1.4 (main 1, sub 3), the first warning shows. If the copter is
        /// below the threshold while the device is 1.4 or later (main 2, sub 0), the second shows.
        /// The two tests need opposite copter results, so at most one warning appears.
        /// </summary>
        protected void CheckIfWarningFirmwareNotMatchFC(CopterModel copterModel)
        {
            if (copterModel?.Copter is ICopter copter && LoadDevice != null && SplitFirmwareVersion(LoadDevice, out int mainVersion, out int subVersion, out _))
            {
                uint? firstVersion = null;
                switch (copter.CopterType)
                {
                    case PrireRaCopterType.EH216:
                    case PrireRaCopterType.EHPV400:
                    case PrireRaCopterType.EHPV800:
                        firstVersion = 0x05020400;
                        break;
                    case PrireRaCopterType.EH216S:
                    case PrireRaCopterType.AF05:
                    case PrireRaCopterType.AF03:
                    case PrireRaCopterType.AG1:
                    case PrireRaCopterType.AG1S:
                        firstVersion = 0x05010802;
                        break;
                    // These types have no threshold, so no warning is shown; types not listed
                    // return at once.
                    case PrireRaCopterType.EH216S_G:
                    case PrireRaCopterType.EH216_S:
                    case PrireRaCopterType.AF05S:
                    case PrireRaCopterType.AF05SL:
                    case PrireRaCopterType.AF05_L:
                        break;
                    default:
                        return;
                }
                if (firstVersion.HasValue)
                {
                    if (copter.FirmwareVersion >= firstVersion && (mainVersion < 1 || (mainVersion == 1 && subVersion < 4)))
                    {
                        PrireRaMessageBox.Show(App.LangMgr.GetResource("WARNING_FIRMWARE_NOT_MATCH_FC"), "", PrireraMessageBoxButton.Close, PrireraMessageBoxImage.Information, null, "", "", "");
                    }
                    if (copter.FirmwareVersion < firstVersion && (mainVersion > 1 || (mainVersion == 1 && subVersion > 3)))
                    {
                        PrireRaMessageBox.Show(App.LangMgr.GetResource("WARNING_FIRMWARE_NOT_MATCH_FC_2"), "", PrireraMessageBoxButton.Close, PrireraMessageBoxImage.Information, null, "", "", "");
                    }
                }
            }
        }

        /// <summary>
        /// Prefers ImageServerURLFormat when its lowercased form starts with the preferred scheme;
        /// otherwise it takes ImageServerURLFormat2. If the pick is empty, it falls back to
        /// whichever format is non-empty. For example, with RTMP unsupported, an RTMP first format
        /// and a null second format, the second is picked first, found empty, and the first is
        /// returned. If both are null, the result is an empty string.
        /// </summary>
        protected string GetServiceImageURLFormat(ServiceNode node)
        {
            string imageURLFormatToUse = node.ImageServerURLFormat?.ToLower().StartsWith(_isSupportedRtmp ? ServiceNode.RTMP_SCHEME : ServiceNode.RTSP_TCP_SCHEME) ?? false ? node.ImageServerURLFormat : node.ImageServerURLFormat2;
            if (string.IsNullOrEmpty(imageURLFormatToUse))
            {
                if (!string.IsNullOrEmpty(node.ImageServerURLFormat))
                {
                    imageURLFormatToUse = node.ImageServerURLFormat;
                }
                else if (!string.IsNullOrEmpty(node.ImageServerURLFormat2))
                {
                    imageURLFormatToUse = node.ImageServerURLFormat2;
                }
            }
            return imageURLFormatToUse ?? string.Empty;
        }
        #region 事件处理
        /// <summary>
        /// Toggling every second makes the red dot blink with a two-second period while RecordTime
        /// advances one second per tick.
        /// </summary>
        private void RecordingTimer_Tick(object sender, EventArgs e)
        {
            IsShowRecordRedPoint = !IsShowRecordRedPoint;
            RecordTime = RecordTime.AddSeconds(1);
        }

        /// <summary>
        /// Stops itself, so each start yields one tick. LostFrame restarts it, and GotFrame or
        /// Playing may clear IsBuffering sooner.
        /// </summary>
        private void BufferShowTimer_Tick(object sender, EventArgs e)
        {
            IsBuffering = false;
            _bufferShowTimer.Stop();
        }

        /// <summary>
        /// A running player is restarted by a close command, a one-second pause and a play command.
        /// A player whose process has stopped is restarted on the UI thread with its current
        /// source.
        /// </summary>
        protected virtual async void DelayReloadTimer_Tick(object sender, EventArgs e)
        {
            if (IsOpened)
            {
                if (_procHostPlayer != null && SelectedCopterModel.Copter.IsConnected)
                {
                    var playerView = _procHostPlayer;
                    if (playerView.PlayerHost.IsProcessRunning)
                    {
                        playerView.PlayerHost.SendCloseCommand();
                        await Task.Delay(1000);
                        playerView.PlayerHost.SendPlayCommand();
                    }
                    else
                    {
                        RunOnUIThread(async () =>
                        {
                            await Task.WhenAll(playerView.PlayerHost.StartProcessAndPlay(playerView.Source));
                        });
                    }
                }
            }
            // System.Timers.Timer repeats by default, so stopping it here makes each scheduled
            // reload happen once. When the process was running, the stop comes after the
            // one-second pause.
            if (sender is System.Timers.Timer timer)
            {
                timer.Stop();
            }
        }

        /// <summary>
        /// Logs every error but schedules a reload only while the view is open, after 2 seconds.
        /// Unlike Exited, it does not check the copter connection here; the tick does.
        /// </summary>
        private void PlayerHost_ErrorOccured(object sender, ProcErrorEventArgs e)
        {
            LogHelper.MainLog.Error(e.Exception);
            if (IsOpened)
            {
                IsBuffering = true;
                _delayReloadTimer.Interval = 2000;
                _delayReloadTimer.Start();
            }
        }

        /// <summary>
        /// A frame arriving cancels any pending reload, so a stream that recovers on its own is not
        /// restarted.
        /// </summary>
        private void PlayerHost_GotFrame(object sender, EventArgs e)
        {
            IsBuffering = false;
            if (_delayReloadTimer.Enabled)
                _delayReloadTimer.Stop();
        }

        private void PlayerHost_LostFrame(object sender, EventArgs e)
        {
            IsBuffering = true;
            // Stop followed by Start restarts the 10-second countdown from this frame loss.
            _bufferShowTimer.Stop();
            _bufferShowTimer.Start();
        }

        /// <summary>
        /// Restarts the stream only if the view is open and the copter is still connected. A null
        /// model or copter skips the restart.
        /// </summary>
        protected virtual void PlayerHost_Exited(object sender, EventArgs e)
        {
            if (IsOpened && SelectedCopterModel?.Copter is ICopter copter && copter.IsConnected)
            {
                IsBuffering = true;
                _delayReloadTimer.Interval = 2000;
                _delayReloadTimer.Start();
            }
        }

        private void PlayerHost_Playing(object sender, EventArgs e)
        {
            IsShouldShowImage = true;
            IsBuffering = false;
        }

        private void PlayerHost_TimeoutReached(object sender, EventArgs e)
        {
            // A timeout waits 5 seconds before reloading, longer than the 2 seconds used after an
            // error or exit.
            if (IsOpened && SelectedCopterModel.Copter.IsConnected)
            {
                IsBuffering = true;
                _delayReloadTimer.Interval = 5000;
                _delayReloadTimer.Start();
            }
        }
        #endregion
    }
}
