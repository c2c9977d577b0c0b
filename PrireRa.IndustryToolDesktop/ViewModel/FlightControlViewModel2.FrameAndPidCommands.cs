/*
 * Partial view-model code behind the flight control screen that exposes WPF commands for takeoff,
 * parameter editing, PID settings, frame connection, manual flight controls and data playback,
 * plus a background loop that repeatedly opens and closes the landing gear. Most handlers act on
 * the shared selection state (SelectedCopterEty, SelectedCopterEties and SelectedFSParams). The
 * step-up and step-down commands change a ParamModel's Value, and ParamModel_PropertyChanged
 * reacts to that change by calling WriteParam to send the new value to the copter. Each command
 * property builds a new RelayCommand on every read.
 */
using PrireRa;
using PrireRa.Communication;
using PrireRa.Copter.ClientSdk;
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.Views;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Ioc;
using Microsoft.Win32;
using System;
using System.Threading.Tasks;
using System.Management;
using System.Threading;
using System.Windows.Threading;
using log4net;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;
using PrireRa.SoftwareRegister.Framework;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    /// <summary>
    /// 飞行器控制视图的业务逻辑类
    /// </summary>
    public partial class FlightControlViewModel2 : MapAndCopterRefViewModelBase2
    {
        /// <summary>
        /// Runs only when the selected copter is an EHCopter. It starts a thread-pool loop that
        /// opens the gear, waits 3 s, closes it and waits 3 s again, until
        /// LoopCountOfTestingLandGear passes 1000 or the token is cancelled. The counter is not
        /// reset here, so the loop continues from its current value.
        /// </summary>
        private void TestLandGearIfNecessary()
        {
            var copter = this.SelectedCopterEty?.Copter as EHCopter;
            if (copter != null)
            {
                var delayMillSec = 3000;
                // The source is kept in a field so that cancelling it from elsewhere ends the
                // loop. A cancelled Task.Delay throws TaskCanceledException, which the catch below
                // turns into IsTestingLandGear = false.
                _ctsForLoopLandGear = new CancellationTokenSource();
                Task.Run(async () =>
                {
                    try
                    {
                        // Starting from 0, the loop makes 1001 open/close cycles (counts 0 through
                        // 1000), each taking at least 6 s.
                        while (LoopCountOfTestingLandGear <= 1000)
                        {
                            if (copter != null)
                            {
                                await copter.OpenLandGear(_ctsForLoopLandGear);
                                await Task.Delay(delayMillSec, _ctsForLoopLandGear.Token);
                                await copter.CloseLandGear(_ctsForLoopLandGear);
                                await Task.Delay(delayMillSec, _ctsForLoopLandGear.Token);
                            }
                            else
                            {
                                await Task.Delay(delayMillSec, _ctsForLoopLandGear.Token);
                            }
                            LoopCountOfTestingLandGear++;
                        }
                        // Set from the background task, not from the UI thread, both here and in
                        // the catch block.
                        this.IsTestingLandGear = false;
                    }
                    catch (TaskCanceledException)
                    {
                        this.IsTestingLandGear = false;
                    }
                });
            }
        }

        /// <summary>
        /// Exceptions are caught and logged here because the lambda is async and runs from a
        /// command, so nothing else would observe a failed takeoff.
        /// </summary>
        public ICommand TakeOffCmd => new RelayCommand<float>(async x =>
        {
            try
            {
                await this.TakeOff(x);
            }
            catch (Exception ex)
            {
                LogHelper.MainLog.Error("TakeOff failed", ex);
            }
        });

        /// <summary>
        /// Copies the current channel 7, and channel 6 when the model allows it, into the desired
        /// values before taking off. IsEnabledTakeOffBtn guards against re-entry: a second call
        /// while TakeOffAsync is pending does nothing. The finally block re-enables the button even
        /// when takeoff throws, and the exception then reaches TakeOffCmd's catch.
        /// </summary>
        protected override async Task TakeOff(float alitude)
        {
            var copterModel = this.SelectedCopterEty;
            var copter = copterModel?.Copter;
            if (copter != null)
            {
                if (copterModel.IsAllowModifyChannel6)
                {
                    copter.DesiredChannel6 = copter.Channel6;
                }
                copter.DesiredChannel7 = copter.Channel7;
                if (copterModel.IsEnabledTakeOffBtn)
                {
                    copterModel.IsEnabledTakeOffBtn = false;
                    try
                    {
                        await copter.TakeOffAsync(alitude);
                    }
                    finally
                    {
                        copterModel.IsEnabledTakeOffBtn = true;
                    }
                }
            }
        }

        /// <summary>
        /// The parameter is the clicked element, whose DataContext must be a ParamModel. The step
        /// is 5 for an unnamed parameter and 50 for a named one, except the two yaw-rate
        /// parameters, which step by 27.777778. The result is clamped to MinValue. Example: a named
        /// value of 1020 with MinValue 1000 becomes 970, which is clamped to 1000; MC_YAWRATE_MAX
        /// at 200 becomes 172.222222.
        /// </summary>
        public ICommand ReduceSpinSpeedCmd
        {
            get
            {
                return new RelayCommand<FrameworkElement>((e) =>
                {
                    LogHelper.MainLog.Debug("ReduceSpinSpeedCmd");
                    var paramModel = e.DataContext as ParamModel;
                    if (paramModel != null)
                    {
                        float newValue;
                        if (paramModel.Name == null || paramModel.Name == String.Empty)
                        {
                            newValue = paramModel.Value - 5;
                        }
                        else
                        {
                            newValue = paramModel.Value - 50;
                        }

                        if (paramModel.Name == "MC_YAWRATE_MAX" || paramModel.Name == "MC_YAWRATE_LIM")
                        {
                            newValue = paramModel.Value - 27.777778f;
                        }

                        if (newValue < paramModel.MinValue)
                        {
                            newValue = paramModel.MinValue;
                        }
                        // Setting Value raises PropertyChanged, which is how
                        // ParamModel_PropertyChanged learns of the change and writes it when that
                        // handler is subscribed to this model.
                        paramModel.Value = newValue;
                    }
                });
            }
        }

        /// <summary>
        /// Writes only when exactly one copter is selected and its parameter cache is the set being
        /// shown. Writing is disabled while the request is in flight. On success, IsSucceedWriting
        /// is true for 500 ms, then reset to null, and the method returns true. On a
        /// TimeoutException it is set to false and the method returns false.
        /// </summary>
        private async Task<bool> WriteParam(ParamModel paramModel)
        {
            var result = false;
            var copter = SelectedCopterEties != null && SelectedCopterEties.Count == 1 ? SelectedCopterEty : null;
            if (copter != null && copter.FSParamsCache == SelectedFSParams)
            {
                paramModel.IsEnabledWriting = false;
                try
                {
                    LogHelper.MainLog.Debug(string.Format("Write param {0} = {1}", paramModel.Name, paramModel.Value));
                    // 3000 is passed as the timeout for the set request.
                    await copter.Copter.SetParamAsync(paramModel.Name, paramModel.Value, 3000);
                    paramModel.IsSucceedWriting = true;
                    await Task.Delay(500);
                    paramModel.IsSucceedWriting = null;
                    result = true;
                }
                catch (TimeoutException)
                {
                    LogHelper.MainLog.Debug("Write param timeout");
                    paramModel.IsSucceedWriting = false;
                }
                paramModel.IsEnabledWriting = true;
            }
            return result;
        }

        /// <summary>
        /// An async void event handler for ParamModel changes. It repeats WriteParam's selection
        /// check and ignores values outside MinValue..MaxValue. It only writes Value changes to
        /// named parameters, and only while the cache is not initializing, so values filled in
        /// during initialization are not sent back.
        /// </summary>
        private async void ParamModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var copter = SelectedCopterEties != null && SelectedCopterEties.Count == 1 ? SelectedCopterEty : null;
            if (copter != null && copter.FSParamsCache == SelectedFSParams)
            {
                var paramModel = sender as ParamModel;
                if (paramModel != null)
                {
                    if (paramModel.Value > paramModel.MaxValue || paramModel.Value < paramModel.MinValue)
                    {
                        return;
                    }

                    if (nameof(ParamModel.Value) == e.PropertyName && !copter.FSParamsCache.IsInitializating && !string.IsNullOrEmpty(paramModel.Name))
                    {
                        LogHelper.MainLog.Debug(string.Format("{0} changed: {1}", e.PropertyName, paramModel.Value));
                        // The reboot hint appears only after a successful write of SYS_AUTOSTART.
                        // It is shown through RunOnUIThread because this handler may resume off
                        // the UI thread.
                        if (await WriteParam(paramModel) && paramModel.Name == "SYS_AUTOSTART")
                        {
                            RunOnUIThread(() =>
                            {
                                PrireRaMessageBox.Show(App.LangMgr.GetResource("ParamWrittenRebootHint"), "", PrireraMessageBoxButton.Close, PrireraMessageBoxImage.Information, null, "", "", "");
                            }, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors ReduceSpinSpeedCmd with the same step sizes, adding instead of subtracting, and
        /// clamps to MaxValue. Example: a named value of 1980 with MaxValue 2000 becomes 2030,
        /// which is clamped to 2000.
        /// </summary>
        public ICommand AddSpinSpeedCmd
        {
            get
            {
                return new RelayCommand<FrameworkElement>((e) =>
                {
                    LogHelper.MainLog.Debug("AddSpinSpeedCmd");
                    var paramModel = e.DataContext as ParamModel;
                    if (paramModel != null)
                    {
                        float newValue;
                        if (paramModel.Name == null || paramModel.Name == String.Empty)
                        {
                            newValue = paramModel.Value + 5;
                        }
                        else
                        {
                            newValue = paramModel.Value + 50;
                        }

                        if (paramModel.Name == "MC_YAWRATE_MAX" || paramModel.Name == "MC_YAWRATE_LIM")
                        {
                            newValue = paramModel.Value + 27.777778f;
                        }
                  
                        if (newValue > paramModel.MaxValue)
                        {
                            newValue = paramModel.MaxValue;
                        }
                        paramModel.Value = newValue;
                    }
                });
            }
        }

        /// <summary>
        /// Opens a modal PID settings window centered on the window that holds the clicked element.
        /// It does this only when that element's DataContext is a CopterModel with PIDParams.
        /// </summary>
        public ICommand PIDSettingCmd
        {
            get
            {
                return new RelayCommand<FrameworkElement>((e) =>
                {
                    LogHelper.MainLog.Debug("PIDSettingCmd");
                    if (e != null)
                    {
                        var model = e.DataContext as CopterModel;
                        if (model != null && model.PIDParams != null)
                        {
                            // 打开dialog设置PID参数
                            var pidSettingVM = SimpleIoc.Default.GetInstance<CopterPIDSettingViewModel>();
                            var pidSettingView = new PrireRa.IndustryToolDesktop.Views.CopterPIDSettingView4() { DataContext = pidSettingVM };
                            var fcwin = new PrireRa.IndustryToolDesktop.Views.WinCommon4() { 
                                Content = pidSettingView,
                                Owner = Window.GetWindow(e), 
                                WindowStartupLocation = WindowStartupLocation.CenterOwner };
                            // The copter is assigned to the view model before ShowDialog.
                            // ShowDialog blocks until the window closes.
                            pidSettingVM.SelectedCopterEty = model;
                            fcwin.ShowDialog();
                            // Once the dialog is closed, the view, window and view model are
                            // detached from one another and from the copter model.
                            pidSettingView.DataContext = null;
                            fcwin.Content = null;
                            pidSettingVM.SelectedCopterEty = null;
                        }
                    }
                });
            }
        }

        public ICommand ConnectBookmarkCmd
        {
            // Connecting is enabled only while the model is not connected from authorized, and
            // disconnecting (below) only while it is.
            get { return new RelayCommand<CopterModel>(ConnectBookmark, x => !x.IsConnectedFromAuthorized); }
        }

        public ICommand DisconnectFrameCmd
        {
            get { return new RelayCommand<CopterModel>(CloseFrameConnect, x => x.IsConnectedFromAuthorized); }
        }

        public ICommand OpenComMapCmd
        {
            get
            {
                // Enabled only for a connected, absolutely connected copter that is not connected
                // from authorized and is an EHCopter2 whose connection is a UdpConnection.
                return new RelayCommand<CopterModel>(OpenComMapCtrl2, x => x.Copter.IsConnected && x.Copter.IsAbsolutelyConnected && !x.IsConnectedFromAuthorized
                    && x.Copter is EHCopter2 frame && frame.Connection is UdpConnection);
            }
        }

        public ICommand FrameTestCmd
        {
            get { return new RelayCommand(OpenFrameTest, IsConnectedFromComOrUdp); }
        }

        public ICommand CloseFrameComCmd
        {
            get
            {
                // Enabled only when the model has a copter and that copter reports IsConnected.
                return new RelayCommand<CopterModel>(CloseFrameCom, x => x.Copter != null && x.Copter.IsConnected);
            }
        }


        /// <summary>
        /// These manual-control commands have no CanExecute predicate, so they are always enabled.
        /// </summary>
        public ICommand UpCmd { get { return new RelayCommand(UpCtrl); } }
        public ICommand DownCmd { get { return new RelayCommand(DownCtrl); } }

        public ICommand RollLeftCmd { get { return new RelayCommand(RollLeftCtrl); } }
        public ICommand RollRightCmd { get { return new RelayCommand(RollRightCtrl); } }

        public ICommand ZSeekPlaneCmd { get { return new RelayCommand(ZseekPlane); } }
        public ICommand ReturnCmd { get { return new RelayCommand(ReturnCtrl); } }

        public ICommand ForwardCmd { get { return new RelayCommand(ForWardCtrl); } }
        public ICommand BackCmd { get { return new RelayCommand(BackCtrl); } }

        public ICommand RotateLeftCmd { get { return new RelayCommand(RotateLeftCtrl); } }
        public ICommand RotateRightCmd { get { return new RelayCommand(RotateRightCtrl); } }

        /// <summary>
        /// Shows the MAVLink data playback view in a modal 500 by 200 window owned by the element's
        /// window, with its view model taken from SimpleIoc. After the window closes, its content
        /// and data context are cleared.
        /// </summary>
        public ICommand PlayDataCmd => new RelayCommand<FrameworkElement>((element) =>
        {
            LogHelper.MainLog.Debug("PlayDataCmd");
            Window win = new Window()
            {
                Owner = Window.GetWindow(element),
                Width = 500,
                Height = 200,
                Content = new PrireRa.IndustryToolDesktop.Views.MavlinkDataPlaybackView(),
                DataContext = SimpleIoc.Default.GetInstance<MavlinkDataPlaybackViewModel>(),
            };
            win.ShowDialog();
            win.Content = null;
            win.DataContext = null;
        });

        [Obsolete("目前不需要这个功能了")]
        public ICommand PlayCmd => new RelayCommand<ListBoxItem>((mission) => { });

        [Obsolete("目前不需要这个功能了")]
        public ICommand ReplayCmd => new RelayCommand<ListBoxItem>(this.ReplayMissionAsync);

        /// <summary>
        /// The clicked ListBoxItem is passed unchanged to StopMissionAsync.
        /// </summary>
        public ICommand StopCmd => new RelayCommand<ListBoxItem>(this.StopMissionAsync);

        private void ZseekPlane()
        {
        }
    }
}
