/*
 * Backs a camera view where the user steers a gimbal with two PWM slider values, channel 6 and
 * channel 7, both centred at 1500, and edits or refreshes the camera's image URL. While a slider
 * is held, a timer started on mouse-down resends both values every 50 ms. They go either as
 * normalised offsets to a load-control view model that handles pitch and yaw independently, or as
 * raw channels to the copter. Mouse-up stops the timer and, a second later, can re-centre the
 * slider and write the final value. Messenger notices about slider behaviour reset the matching
 * channel and toggle auto-centring, and Dispose must be called to undo the registration and timer
 * wiring.
 */
using PrireRa.Copters;
using CopterTypeMainEnum = PrireRa.Copters.PrireRaCopterType;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.Views;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    public class ImageViewModel : ViewModelBase
    {
        #region Fields

        /// <summary>
        /// Both gimbal targets start at 1500, the centre value that every offset calculation below
        /// subtracts. They are shared by the timer handlers, the delayed mouse-up work and the
        /// reset commands.
        /// </summary>
        private ushort _DesireChannel6 = 1500;
        private ushort _DesireChannel7 = 1500;
        private bool _IsOpenedSavedTip;
        private bool _IsShowCopterTypeView;
        private bool _IsShowBallCameraHeartbeatView;
        private bool _IsEnabledUrl = true;
        private bool _IsOpenSettingUrlView;
        /// <summary>
        /// Stamped on both mouse-down and mouse-up. The delayed release work compares against these
        /// stamps, so a newer press cancels an earlier pending release.
        /// </summary>
        private DateTime _cameraRollClickTime;
        private DateTime _cameraPitchClickTime;
        private CopterModel _CopterModel;
        private bool _IsManualRefreshUrl;
        /// <summary>
        /// A single timer serves both the roll and the pitch slider. It is built once in the
        /// constructor, and its handlers are detached in Dispose.
        /// </summary>
        private readonly DelayProcessDispatcherTimer _timerForUpdateChannel;
        #endregion Fields

        #region Properties
        public CopterModel CopterModel
        {
            get { return _CopterModel; }
            // Set raises PropertyChanged only when the reference changes. The release
            // continuations and timer handlers copy the model to a local first, so swapping it
            // mid-operation does not redirect work already started.
            set { Set(ref _CopterModel, value); }
        }

        /// <summary>
        /// 舵机偏移的PWM值
        /// </summary>
        public ushort DesireChannel6
        {
            get { return _DesireChannel6; }
            set
            {
                Set(ref _DesireChannel6, value);
            }
        }

        /// <summary>
        /// 舵机偏移的PWM值
        /// </summary>
        public ushort DesireChannel7
        {
            get { return _DesireChannel7; }
            set { Set(ref _DesireChannel7, value); }
        }

        public bool IsOpenedSavedTip
        {
            get { return _IsOpenedSavedTip; }
            // Unlike the other properties, this one raises PropertyChanged on every assignment,
            // even when the value is unchanged.
            set { _IsOpenedSavedTip = value; RaisePropertyChanged(); }
        }

        public bool IsShowCopterTypeView { get { return _IsShowCopterTypeView; } set { Set(ref _IsShowCopterTypeView, value); } }

        /// <summary>
        /// 是否显示球机存活通信协议检测信息
        /// </summary>
        public bool IsShowBallCameraHeartbeatView { get { return _IsShowBallCameraHeartbeatView; } set { Set(ref _IsShowBallCameraHeartbeatView, value); } }

        /// <summary>
        /// Starts true and is false only while RefreshImageUrlCommand is awaiting a refresh.
        /// </summary>
        public bool IsEnabledUrl { get { return _IsEnabledUrl; } set { Set(ref _IsEnabledUrl, value); } }

        public bool IsOpenSettingUrlView { get { return _IsOpenSettingUrlView; } set { Set(ref _IsOpenSettingUrlView, value); } }

        /// <summary>
        /// 偏航是否在鼠标抬起后自动回到中值
        /// </summary>
        public bool IsPTZYawSliderAutoResetToMiddle { get; set; }

        /// <summary>
        /// 俯仰是否在鼠标抬起后自动回到中值
        /// </summary>
        public bool IsPTZPitchSliderAutoResetToMiddle { get; set; }

        /// <summary>
        /// True only for the duration of a refresh run by RefreshImageUrlCommand, paired with
        /// IsEnabledUrl being false.
        /// </summary>
        public bool IsManualRefreshUrl { get { return _IsManualRefreshUrl; } set { Set(ref _IsManualRefreshUrl, value); } }
        #endregion Properties

        #region command
        private ICommand _NewImageUrlSubmitedCommand;
        public ICommand NewImageUrlSubmitedCommand
        {
            get
            {
                // Created lazily once. The async lambda becomes async void, so Execute returns at
                // the first await, and save errors are handled inside UpdateImageURL rather than
                // by the caller.
                return _NewImageUrlSubmitedCommand ?? (_NewImageUrlSubmitedCommand =
                    new RelayCommand<NewNameChangedEventArgs>(async e => {
                        LogHelper.MainLog.Debug("NewImageUrlSubmitedCommand");
                        await UpdateImageURL(e.NewName, CopterModel);
                    }));
            }
        }

        private ICommand _CameraRollMouseDownCommand;

        public ICommand CameraRollMouseDownCommand
        {
            get
            {
                return _CameraRollMouseDownCommand ?? (_CameraRollMouseDownCommand = new RelayCommand(
                    () => {
                        LogHelper.MainLog.Debug($"enter {nameof(CameraRollMouseDownCommand)}");
                        // Without a copter model the press is ignored and no timer starts.
                        if (CopterModel != null)
                        {
                            // Stamping the press time here invalidates any release continuation
                            // still pending from a release less than a second ago.
                            _cameraRollClickTime = DateTime.Now;
                            // Roll and pitch share this timer, so pressing one slider while the
                            // other is held keeps the one running instance.
                            if (!_timerForUpdateChannel.IsEnabled)
                            {
                                _timerForUpdateChannel.Start();
                            }
                        }
                    }));
            }
        }


        private ICommand _CameraRollMouseUpCommand;

        public ICommand CameraRollMouseUpCommand
        {
            get
            {
                return _CameraRollMouseUpCommand ?? (_CameraRollMouseUpCommand = new RelayCommand(
                    () => {
                        LogHelper.MainLog.Debug($"enter {nameof(CameraRollMouseUpCommand)}");
                        var copterModel = CopterModel;
                        if (copterModel != null)
                        {
                            // Ends the 50 ms resends. Dispose calls the same Stop with false
                            // instead of true.
                            _timerForUpdateChannel.Stop( true);
                            // Re-stamped on release so the check below measures from this moment.
                            _cameraRollClickTime = DateTime.Now;
                            // Example: release at t=0, then a new press at t=0.6 s. When the delay
                            // ends at about t=1.0 s, only 0.4 s has passed since the newer stamp,
                            // so nothing is reset or written. Without a new press, the elapsed
                            // time is just over 1000 ms and the block runs.
                            Task.Delay(1000).ContinueWith(e =>
                            {
                                if ((DateTime.Now - _cameraRollClickTime).TotalMilliseconds > 1000)
                                {
                                    // Re-centring goes through the property setter, so bindings
                                    // see the change and the value written below becomes 1500.
                                    if (IsPTZYawSliderAutoResetToMiddle)
                                        DesireChannel6 = 1500;
                                    if (copterModel.IsAllowModifyChannel6)
                                    {
                                        // A separate PTZ-camera copter, when present, receives the
                                        // value and the main copter is skipped. Otherwise the main
                                        // copter gets it.
                                        var copter = copterModel.CopterForPTZCamera;
                                        if (copter != null)
                                        {
                                            copter.DesiredChannel6 = DesireChannel6;
                                            return;
                                        }
                                        copterModel.Copter.DesiredChannel6 = DesireChannel6;
                                    }
                                }
                            });

                        }
                    }));
            }
        }

        private ICommand _CameraPitchMouseDownCommand;

        public ICommand CameraPitchMouseDownCommand
        {
            get
            {
                return _CameraPitchMouseDownCommand ?? (_CameraPitchMouseDownCommand = new RelayCommand(
                    () => {
                        LogHelper.MainLog.Debug($"enter {nameof(CameraPitchMouseDownCommand)}");
                        if (CopterModel != null)
                        {
                            _cameraPitchClickTime = DateTime.Now;
                            if (!_timerForUpdateChannel.IsEnabled)
                            {
                                _timerForUpdateChannel.Start();
                            }
                        }
                    }));
            }
        }


        private ICommand _CameraPitchMouseUpCommand;
        public ICommand CameraPitchMouseUpCommand
        {
            get
            {
                return _CameraPitchMouseUpCommand ?? (_CameraPitchMouseUpCommand = new RelayCommand(
                    () => {
                        LogHelper.MainLog.Debug($"enter {nameof(CameraPitchMouseUpCommand)}");
                        var copterModel = CopterModel;
                        if (copterModel != null)
                        {
                            _timerForUpdateChannel.Stop(true);
                            _cameraPitchClickTime = DateTime.Now;
                            Task.Delay(1000).ContinueWith(e =>
                            {
                                // Same cancellation rule as the roll release, checked against the
                                // pitch stamp. Unlike roll, no IsAllowModifyChannel6 check guards
                                // this channel.
                                if ((DateTime.Now - _cameraPitchClickTime).TotalMilliseconds > 1000)
                                {
                                    if (IsPTZPitchSliderAutoResetToMiddle)
                                        DesireChannel7 = 1500;
                                    var copter = copterModel.CopterForPTZCamera;
                                    if (copter != null)
                                    {
                                        copter.DesiredChannel7 = DesireChannel7;
                                        return;
                                    }
                                    // Only the main-copter path mirrors channel 7 around 1500:
                                    // 1700 becomes 1300 and 1300 becomes 1700. The PTZ-camera
                                    // copter above gets the slider value unchanged.
                                    ushort copterChannel7Value = (ushort)(1500 - (DesireChannel7 - 1500));
                                    copterModel.Copter.DesiredChannel7 = copterChannel7Value;
                                }
                            });
                        }
                    }));
            }
        }


        private ICommand _ResetCameraRollCommand;
        public ICommand ResetCameraRollCommand
        {
            get
            {
                return _ResetCameraRollCommand ?? (_ResetCameraRollCommand = new RelayCommand(
                    async () => {
                        // The slider is centred before any send, so what goes out below is 1500 or
                        // a zero offset.
                        DesireChannel6 = 1500;
                        var copterModel = CopterModel;
                        if (copterModel != null)
                        {
                            // Only EHCopter instances are reset here, while the timer handlers
                            // accept the broader CopterImplSharedPart type.
                            var copter = copterModel.Copter as EHCopter;
                            if (copter != null)
                            {
                                var model = copterModel.SelectedLoadControlViewModel as IControlPitchYawIndependentlyViewModel;
                                if (model != null)
                                {
                                    // Channel 6's offset is the first argument and channel 7's the
                                    // second, each computed as (value - 1500) / 400. So 1900 gives
                                    // 1.0 and 1300 gives -0.5. Channel 7 keeps its current offset
                                    // while channel 6 goes to 0.
                                    await model.SetPitchYawAsync(0,
                                        ((float)(DesireChannel7 - 1500)) / 400);
                                    // Each reset is sent twice, 50 ms apart, on every branch of
                                    // both reset commands.
                                    await Task.Delay(50);
                                    await model.SetPitchYawAsync(0, ((float)(DesireChannel7 - 1500)) / 400);
                                }
                                else if (copterModel.IsAllowModifyChannel6)
                                {
                                    // GogglesSurvey_Payload copters go through
                                    // SetChannelsAsyncInner, all other types through
                                    // SetChannelsAsync. The timer handlers make the same split.
                                    if (copter.CopterType == CopterTypeMainEnum.GogglesSurvey_Payload)
                                    {
                                        await copter.SetChannelsAsyncInner(channel6: DesireChannel6).ConfigureAwait(false);
                                        await Task.Delay(50);
                                        await copter.SetChannelsAsyncInner(channel6: DesireChannel6).ConfigureAwait(false);
                                    }
                                    else
                                    {
                                        await copter.SetChannelsAsync(channel6: DesireChannel6).ConfigureAwait(false);
                                        await Task.Delay(50);
                                        await copter.SetChannelsAsync(channel6: DesireChannel6).ConfigureAwait(false);
                                    }
                                }
                            }
                        }

                    }));
            }
        }

        private ICommand _ResetCameraPitchCommand;

        public ICommand ResetCameraPitchCommand
        {
            get
            {
                return _ResetCameraPitchCommand ?? (_ResetCameraPitchCommand = new RelayCommand(
                    async () => {
                        DesireChannel7 = 1500;
                        var copterModel = CopterModel;
                        if (copterModel != null)
                        {
                            var copter = copterModel.Copter as EHCopter;
                            if (copter != null)
                            {
                                var model = copterModel.SelectedLoadControlViewModel as IControlPitchYawIndependentlyViewModel;
                                // Unlike the roll reset, this path needs both an independent
                                // pitch/yaw model and permission to modify channel 6. If either is
                                // missing, channel 7 alone is sent through the raw channel
                                // methods, even with such a model selected.
                                if (model != null && copterModel.IsAllowModifyChannel6)
                                {
                                    // Channel 6 keeps its current offset while channel 7 goes to
                                    // 0.
                                    await model.SetPitchYawAsync((DesireChannel6 - 1500) / 400.0f, 0);
                                    await Task.Delay(50);
                                    await model.SetPitchYawAsync((DesireChannel6 - 1500) / 400.0f, 0);
                                }
                                else
                                {
                                    if (copter.CopterType == CopterTypeMainEnum.GogglesSurvey_Payload)
                                    {
                                        await copter.SetChannelsAsyncInner(channel7: DesireChannel7).ConfigureAwait(false);
                                        await Task.Delay(50);
                                        await copter.SetChannelsAsyncInner(channel7: DesireChannel7).ConfigureAwait(false);
                                    }
                                    else
                                    {
                                        await copter.SetChannelsAsync(channel7: DesireChannel7).ConfigureAwait(false);
                                        await Task.Delay(50);
                                        await copter.SetChannelsAsync(channel7: DesireChannel7).ConfigureAwait(false);
                                    }
                                }
                            }
                        }
                    }));
            }
        }


        private ICommand _NewImageUrlSubmited4Command;
        public ICommand NewImageUrlSubmited4Command
        {
            get
            {
                return _NewImageUrlSubmited4Command ?? (_NewImageUrlSubmited4Command =
                    new RelayCommand<NewNameChangedEventArgs>(
                        (e) => {
                            // Execute starts the async save and returns at its first await, so the
                            // settings view closes before the drone update finishes.
                            NewImageUrlSubmitedCommand.Execute(e);
                            IsOpenSettingUrlView = false;
                        }));
            }
        }

        private ICommand _CancelImageUrlSubmited4Command;
        public ICommand CancelImageUrlSubmited4Command
        {
            get
            {
                return _CancelImageUrlSubmited4Command ?? (_CancelImageUrlSubmited4Command =
                    new RelayCommand(
                        () => {
                            // Cancelling only closes the view; the model's URL is left as it was.
                            IsOpenSettingUrlView = false;
                        }));
            }
        }

        private ICommand _RefreshImageUrlCommand;
        public ICommand RefreshImageUrlCommand
        {
            get
            {
                return _RefreshImageUrlCommand ?? (_RefreshImageUrlCommand = new RelayCommand(
                    async () => {
                        CameraControlViewModelBase model = null;
                        if (CopterModel != null)
                            model = CopterModel.SelectedLoadControlViewModel as CameraControlViewModelBase;
                        if (model != null)
                        {
                            IsManualRefreshUrl = true;
                            IsEnabledUrl = false;
                            // Any exception from the refresh is swallowed, so the two flags are
                            // always restored once the await ends.
                            try
                            {
                                await model.RefreshImageAsync();
                            }
                            catch (Exception)
                            {
                            }
                            IsEnabledUrl = true;
                            IsManualRefreshUrl = false;
                        }
                    })
                );
            }
        }
        #endregion

        #region Init

        public ImageViewModel()
        {
            // While running, Tick fires every 50 ms, about 20 sends per second while a slider is
            // held. DelayTryTimes and DelayInterval are handed to the timer as set here.
            _timerForUpdateChannel = new DelayProcessDispatcherTimer() { DelayTryTimes = 40, };
            _timerForUpdateChannel.Interval = TimeSpan.FromMilliseconds(50);
            _timerForUpdateChannel.DelayInterval = TimeSpan.FromMilliseconds(100);
            _timerForUpdateChannel.Tick += TimerForUpdateChannel_Tick;
            // This event is routed to TimerForUpdateChannel_DelayTicked, which sends the same
            // values as Tick.
            _timerForUpdateChannel.DelayTickedAfterStopped += TimerForUpdateChannel_DelayTicked;

            // Subscribes to PTZ slider setting messages; the subscription lasts until Dispose.
            InitImageTransmission();
        }

        /// <summary>
        /// Must be called when the view model is dropped. It removes the messenger registration,
        /// stops the timer and detaches both timer handlers from it.
        /// </summary>
        public void Dispose()
        {
            DisposeImageTransmission();
            _timerForUpdateChannel.Stop(false);
            _timerForUpdateChannel.Tick -= TimerForUpdateChannel_Tick;
            _timerForUpdateChannel.DelayTickedAfterStopped -= TimerForUpdateChannel_DelayTicked;
        }

        private void InitImageTransmission()
        {

            MessengerInstance.Register<PTZSliderParamChangedMvvmMsg>(this, OnPTZSliderParamChanged);
        }

        private void DisposeImageTransmission()
        {
            // Unregister(this) removes every registration of this recipient, not only the PTZ
            // slider one.
            MessengerInstance.Unregister(this);
        }

        #endregion

        #region method
        /// <summary>
        /// Only a non-null model whose URL differs is updated, so resubmitting the same URL causes
        /// no save.
        /// </summary>
        private async Task UpdateImageURL(string newImageUrl, CopterModel copterModel)
        {
            try
            {
                if (copterModel != null && copterModel.ImageURL != newImageUrl)
                {
                    // The new URL is assigned before the save, so it stays on the model even if
                    // UpdateDrone throws. In that case the error is logged and a localized message
                    // is shown.
                    copterModel.ImageURL = newImageUrl;
                    await SystemEnvir.DataProvider.UpdateDrone(SystemEnvir.UserName, copterModel);
                }
            }
            catch (Exception ex)
            {
                LogHelper.MainLog.Error(ex);
                PrireRaMessageBox.Show(App.LangMgr.GetResource("MessageUpdateImageUrlFailed"));
            }
        }

        private void OnPTZSliderParamChanged(PTZSliderParamChangedMvvmMsg e)
        {
            // Message types other than Yaw and Pitch are ignored.
            switch (e.Type)
            {
                case PTZSliderParamChangedMvvmMsg.PTZSliderType.Yaw:
                    {
                        // Yaw messages reset channel 6 through the roll reset command, and pitch
                        // messages reset channel 7. Each reset is started before the auto-centre
                        // flag changes.
                        ResetCameraRollCommand.Execute(null);
                        // Auto-centring is on only for the AutoMove value; any other value turns
                        // it off.
                        IsPTZYawSliderAutoResetToMiddle = e.Value == PTZSliderParamChangedMvvmMsg.ParamValue.AutoMove;
                        break;
                    }
                case PTZSliderParamChangedMvvmMsg.PTZSliderType.Pitch:
                    {
                        ResetCameraPitchCommand.Execute(null);
                        IsPTZPitchSliderAutoResetToMiddle = e.Value == PTZSliderParamChangedMvvmMsg.ParamValue.AutoMove;
                        break;
                    }
            }
        }
        #endregion

        #region Imageurl数据发送上下文

        /// <summary>
        /// Pushes both current slider values on each tick while a slider is held. Nothing is sent
        /// without a copter model, when the copter is not a CopterImplSharedPart, or in survey
        /// mode.
        /// </summary>
        private async void TimerForUpdateChannel_Tick(object sender, EventArgs e)
        {
            var copterModel = this.CopterModel;
            if (copterModel != null)
            {
                var copter = copterModel.Copter as CopterImplSharedPart;
                if (copter != null && (!copterModel.IsInSurveyMode))
                {
                    var model = copterModel.SelectedLoadControlViewModel as IControlPitchYawIndependentlyViewModel;
                    if (model != null)
                    {
                        // Both offsets use the same scale. For example, channel 6 at 1700 and
                        // channel 7 at 1400 send 0.5 and -0.25.
                        await model.SetPitchYawAsync((DesireChannel6 - 1500) / 400.0f, (DesireChannel7 - 1500) / 400.0f);
                    }
                    else
                    {
                        // When channel 6 may not be modified, it is passed as null instead of the
                        // slider value. Channel 7 is always passed, and unlike the main-copter
                        // write on pitch release, it is not mirrored here.
                        ushort? desireChannel6 = null;
                        if (copterModel.IsAllowModifyChannel6) desireChannel6 = DesireChannel6;
                        if (copter.CopterType == CopterTypeMainEnum.GogglesSurvey_Payload)
                        {
                            await copter.SetChannelsAsyncInner(channel6: desireChannel6, channel7: DesireChannel7);
                        }
                        else
                        {
                            await copter.SetChannelsAsync(channel6: desireChannel6, channel7: DesireChannel7);
                        }
                    }
                }
            }
        }

        #endregion

        #region 须知

        /// <summary>
        /// Fired by the timer's DelayTickedAfterStopped event. It performs exactly the same guarded
        /// send as TimerForUpdateChannel_Tick, so a change to one usually has to be repeated in the
        /// other.
        /// </summary>
        private async void TimerForUpdateChannel_DelayTicked(object sender, EventArgs e)
        {
            var copterModel = this.CopterModel;
            if (copterModel != null)
            {
                var copter = copterModel.Copter as CopterImplSharedPart;
                if (copter != null && (!copterModel.IsInSurveyMode))
                {
                    var model = copterModel.SelectedLoadControlViewModel as IControlPitchYawIndependentlyViewModel;
                    if (model != null)
                    {
                        await model.SetPitchYawAsync((DesireChannel6 - 1500) / 400.0f, (DesireChannel7 - 1500) / 400.0f);
                    }
                    else
                    {
                        ushort? desireChannel6 = null;
                        if (copterModel.IsAllowModifyChannel6) desireChannel6 = DesireChannel6;
                        if (copter.CopterType == CopterTypeMainEnum.GogglesSurvey_Payload)
                        {
                            await copter.SetChannelsAsyncInner(channel6: desireChannel6, channel7: DesireChannel7);
                        }
                        else
                        {
                            await copter.SetChannelsAsync(channel6: desireChannel6, channel7: DesireChannel7);
                        }
                    }
                }
            }
        }

        #endregion 须知
    }
}
