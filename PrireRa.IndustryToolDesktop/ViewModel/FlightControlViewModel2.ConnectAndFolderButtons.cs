/*
 * Handles the per-drone buttons of the flight control view: connecting a drone, disconnecting it,
 * editing the settings of its two report uploaders, and renaming the selected drone. Each click
 * handler takes the CopterModel from the clicked element's DataContext and does nothing without
 * it. Connecting either asks for control rights (authorized drones) or connects directly, then
 * checks an EHCopter's identity in a modal wait window and undoes the connection if that fails.
 * Only after a successful check are the uploaders started, the model selected and its map markers
 * added. The settings handlers edit copies in a dialog, write accepted changes back, save the
 * drone through DataProvider.UpdateDrone and restart the affected uploader.
 */
using PrireRa.Communication;
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Managers;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.Views;
using GalaSoft.MvvmLight.Ioc;
using System;
using System.Windows;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    /// <summary>
    /// 飞行控制 2
    /// </summary>
    public partial class FlightControlViewModel2 : MapAndCopterRefViewModelBase2
    {
        #region 连接无人机

        /// <summary>
        /// 当连接按钮点击时异步。
        /// </summary>
        public async void OnConnectButtonClickedAsync(FrameworkElement e)
        {
            LogHelper.MainLog.Debug("按钮连接时点击");

            // A null element returns at once, so the closing log line is not written.
            if (e == null) { return; }

            // If the element's window has an owner, that owner becomes the parent for the dialogs
            // opened below.
            var win = Window.GetWindow(e);
            if (win.Owner != null)
            {
                win = win.Owner;
            }

            var datacontext = e.DataContext;

            var model = datacontext as CopterModel;
            // A DataContext that is not a CopterModel shows a localized message and stops before
            // any connection is tried.
            if (model == null)
            {
                PrireRaMessageBox.Show(App.LangMgr.GetResource(".No corresponding drone information available,connection failed！"), "", PrireraMessageBoxButton.Close, PrireraMessageBoxImage.Information);
                return;
            }
            var ehcopter = model.Copter;
            // With a null Copter the whole connect block is skipped, but the marker status, DGPS
            // flag and home marker steps after it still run.
            if (ehcopter != null)
            {
                var loginMgr = SimpleIoc.Default.GetInstance<LoginManager>();
                try
                {
                    // Drones reached through authorization are never connected here. They need an
                    // online user and go through the apply-control-right dialog. Every other drone
                    // connects directly.
                    if (model.IsConnectedFromAuthorized)
                    {
                        if (loginMgr.IsUserOnline)
                        {
                            var result1 = ShowViewToApplyControlRight(model, loginMgr, win);
                            // A false result from the control-right dialog aborts the click with
                            // the copter left untouched.
                            if (!result1) { return; }
                        }
                        else
                        {
                            PrireRaMessageBox.Show(App.LangMgr.GetResource(".未授权的操作，因控制无人机需要权限。"), "", PrireraMessageBoxButton.Close, PrireraMessageBoxImage.Information);
                            return;
                        }
                    }
                    else
                    {
                        if (ehcopter.Connection is UdpConnection udpConnection)
                        {
                            // A UDP connection gets a port from LocalPortHelper's
                            // next-for-drone-connection call before ConnectAsync runs, so the
                            // connect uses that port.
                            udpConnection.LocalPort = LocalPortHelper.GetNextForDroneConnection();
                        }
                        await ehcopter.ConnectAsync(model.Adaptation);
                    }
                }
                catch (Exception ex)
                {
                    // A failure in either path shows the exception text and returns before the ID
                    // check, uploaders, selection or markers.
                    PrireRaMessageBox.Show(ex.Message, "", PrireraMessageBoxButton.Close, PrireraMessageBoxImage.Information);
                    return;
                }
                if (ehcopter is EHCopter ehc)
                {
                    // An EHCopter gets an ID request with model.RequestCopterID and then a modal
                    // wait window. Any result other than true, including null from a closed
                    // window, counts as failure.
                    await ehc.SendCopterIDRequest(model.RequestCopterID);
                    var needDisconnect = ShowWinToWaitExaminingCopter(model, win, false) != true;
                    if (needDisconnect)
                    {
                        // Failure cleanup runs in order: disconnect, dispose load-control view
                        // models, stop the heartbeat JSON loop. Control is then given up only for
                        // an authorized drone with an online user, and errors there are swallowed
                        // so the return still happens.
                        await ehc.DisconnectAsync();
                        model.DisposeLoadControlViewModels();
                        model.StopHeartbeatJsonLoopIfNeeded();
                        if (model.IsConnectedFromAuthorized && loginMgr.IsUserOnline)
                        {
                            try
                            {
                                await PRIRERADispatcherServerHelper.GiveUpControlAsync(model);
                            }
                            catch { }
                        }
                        return;
                    }
                    // The identity check runs only for firmware 0x3109 or later on a drone that is
                    // not new FCS. A CopterId that differs from the drone's UniqueId disconnects
                    // it and shows a message.
                    if (ehc.FirmwareVersion >= 0x3109U && model.CopterId != model.Copter.UniqueId && !ehc.IsNewFCS)
                    {
                        await ehc.DisconnectAsync();
                        model.DisposeLoadControlViewModels();
                        PrireRaMessageBox.Show(App.LangMgr.GetResource(".与发起邀请的无人机不是同一架无人机！"), "", PrireraMessageBoxButton.Close, PrireraMessageBoxImage.Information);
                        return;
                    }
                }
                else if (ehcopter is FakeCopter2 fc2)
                {
                    // A FakeCopter2 skips the ID check. The user sets its position in a window
                    // instead.
                    ShowWinToSetFakeCopterPosition(fc2, win);
                }
                // Reached only after a successful connection and check. Both report uploaders
                // start and a voice report is given.
                model.UCloudReportUploader.BeginProcess();
                model.PrireRaServerReportUploader.BeginProcess();
                VoiceHelper.VoiceNormalReport(model, true);

                SelectedCopterEty = model;
                // FSParams is reassigned only when the selected cache differs from this model's.
                if (SelectedFSParams != model.FSParamsCache)
                {
                    SelectedFSParams = model.FSParamsCache;
                }
                // Markers are created once per model, so a reconnect reuses the existing copter
                // marker.
                if (model.CopterMapContext.CopterMarker == null)
                {
                    AddMarkersForCopterModel(model);
                }
                // The connected state has changed, so the list is re-sorted and marker visibility
                // is recomputed.
                CollectionViewModel.Collecttion_Sort();
                HandleMarkersVisibilityIfConnectedChanged();
            }
            // This runs even when Copter was null, marking the model as connected and enabling
            // DGPS reception.
            HandleMarkerConnectStatusForOneCopter(model, true);
            model.IsEnabledReceivedDGPSData = true;
            // The home marker is refreshed only for an unlocked copter.
            if (model.Copter != null && model.Copter.IsUnlocked)
            {
                model.UpdateHomeMarkerIfNeeded(false);
            }
            LogHelper.MainLog.Debug("按钮连接处理完成");
        }
        #endregion

        #region 线程 断开无人机
        /// <summary>
        /// 线程，当用户点击断开按钮时异步。
        /// </summary>
        public async void OnThreadDisConnectButtonClickedAsync(FrameworkElement e)
        {
            LogHelper.MainLog.Debug("线程断开时按钮点击");
            if (e == null) { return; }

            // 断开无人机。
            var model = e.DataContext as CopterModel;
            if (model != null)
            {
                // With no Copter, only the flags and warnings below are reset. Nothing is
                // disconnected and the markers are not changed.
                if (model.Copter != null)
                {
                    await model.Copter.DisconnectAsync();
                    model.DisposeLoadControlViewModels();
                    // The PTZ camera connection is a separate copter, so it is disconnected on its
                    // own.
                    if (model.CopterForPTZCamera != null)
                    {
                        await model.CopterForPTZCamera?.DisconnectAsync();
                    }

                    // The heartbeat stops and control is given up only for authorized drones.
                    // Give-up errors are ignored so marker and sort updates still happen.
                    if (model.IsConnectedFromAuthorized)
                    {
                        model.StopHeartbeatJsonLoopIfNeeded();
                        try
                        {
                            await PRIRERADispatcherServerHelper.GiveUpControlAsync(model);
                        }
                        catch { }
                    }
                    HandleMarkerConnectStatusForOneCopter(model, false);
                    CollectionViewModel.Collecttion_Sort();
                    HandleMarkerVisibilityForOneCopter(model);
                }
                // These resets run whenever the model exists, including when Copter was null.
                model.IsEnabledReceivedDGPSData = false;
                model.IsBatteryPretectedForBat = false;
                model.RepairableWarnings.Clear();
            }
        }
        #endregion

        #region 显示视图 保存视频文件与图片文件


        /// <summary>
        /// 按钮点击时显示 UCloud 上报设置视图。
        /// </summary>
        /// <param name="element"></param>
        public async void OnSaveVideoFilefolderButtonClickedView(FrameworkElement element)
        {
            LogHelper.MainLog.Debug("显示UCloud设置视图");
            if (element != null)
            {
                var model = element.DataContext as CopterModel;
                if (model != null)
                {
                    // The dialog edits a copy in UCloudSettingViewModel. The uploader changes only
                    // if the dialog returns true and an ID differs.
                    UCloudReportUploader ucloud = model.UCloudReportUploader;
                    UCloudSettingViewModel viewModel = new UCloudSettingViewModel
                    {
                        DroneRegId = ucloud.DroneRegId,
                        FlightDeviceId = ucloud.FlightId
                    };
                    UCloudSettingView child = new UCloudSettingView();
                    child.DataContext = viewModel;
                    WinCommon4 win = new WinCommon4
                    {
                        Content = child,
                        Owner = Window.GetWindow(element),
                        SizeToContent = SizeToContent.WidthAndHeight,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner
                    };
                    bool? result = null;

                    // The result is read right after this call, so it holds the dialog's answer
                    // only if the call runs ShowDialog before returning.
                    RunOnUIThread(() =>
                    {
                        result = win.ShowDialog();
                    }, false);

                    if (result == true)
                    {
                        if (ucloud.DroneRegId != viewModel.DroneRegId || ucloud.FlightId != viewModel.FlightDeviceId)
                        {
                            ucloud.DroneRegId = viewModel.DroneRegId;
                            ucloud.FlightId = viewModel.FlightDeviceId;
                            try
                            {
                                // A save failure is only logged. The new IDs stay on the uploader
                                // and the restart below still happens.
                                await SystemEnvir.DataProvider.UpdateDrone(SystemEnvir.UserName, model);
                            }
                            catch (Exception ex)
                            {
                                LogHelper.MainLog.Error(ex);
                            }
                            // 如果上传器正在运行，那么先停止再重启动
                            if (ucloud.IsRunningProcess == true)
                            {
                                ucloud.StopProcess();
                            }
                            if (!string.IsNullOrEmpty(ucloud.DroneRegId) && !string.IsNullOrEmpty(ucloud.FlightId))
                            {
                                ucloud.BeginProcess();
                            }
                        }
                    }

                    // Clearing DataContext and Content after the dialog closes detaches the view
                    // model and view from the window.
                    child.DataContext = null;
                    win.Content = null;
                }
            }
        }



        /// <summary>
        /// 按钮点击时显示服务器上报设置视图。
        /// </summary>
        /// <param name="element"></param>
        public async void OnSavePictureFilefolderButtonClickedView(FrameworkElement element)
        {
            LogHelper.MainLog.Debug("显示服务器设置视图");
            if (element != null)
            {
                var model = element.DataContext as CopterModel;
                if (model != null)
                {
                    // Same flow as the UCloud dialog, using the account and password of the server
                    // uploader.
                    PrireRaServerReportUploader ehangserver = model.PrireRaServerReportUploader;
                    PrireRaServerSettingViewModel viewModel = new PrireRaServerSettingViewModel
                    {
                        Account = ehangserver.UserID,
                        Password = ehangserver.Pwd
                    };
                    PrireRaServerSettingView child = new PrireRaServerSettingView();
                    child.DataContext = viewModel;
                    WinCommon4 win = new WinCommon4
                    {
                        Content = child,
                        Owner = Window.GetWindow(element),
                        SizeToContent = SizeToContent.WidthAndHeight,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner
                    };
                    bool? result = null;

                    RunOnUIThread(() =>
                    {
                        result = win.ShowDialog();
                    }, false);

                    if (result == true)
                    {
                        // Only a changed account or password triggers the save and restart.
                        // Accepting the dialog unchanged does nothing.
                        if (ehangserver.UserID != viewModel.Account || ehangserver.Pwd != viewModel.Password)
                        {
                            ehangserver.UserID = viewModel.Account;
                            ehangserver.Pwd = viewModel.Password;
                            try
                            {
                                await SystemEnvir.DataProvider.UpdateDrone(SystemEnvir.UserName, model);
                            }
                            catch (Exception ex)
                            {
                                LogHelper.MainLog.Error(ex);
                            }
                            // 如果上传器正在运行，那么先停止再重启动
                            if (ehangserver.IsRunningProcess == true)
                            {
                                ehangserver.StopProcess();
                            }
                            // Only UserID decides the restart, so an empty password still starts
                            // the uploader.
                            if (!string.IsNullOrEmpty(ehangserver.UserID))
                            {
                                ehangserver.BeginProcess();
                            }
                        }
                    }

                    child.DataContext = null;
                    win.Content = null;
                }
            }
        }

        /// <summary>
        /// 当用户点击集合视图第一次请求数据时的异步操作。
        /// </summary>
        /// <returns></returns>
        public async void OnCollectionView_FirstRequestDataAsync()
        {
            // Forwards the first data request to CollectionViewModel.
            await CollectionViewModel.RaiseFirstRequestDataAsync();
        }
        #endregion

        #region 无人机名称改变时

        /// <summary>
        /// 飞控参数视图无人机名称改变。
        /// </summary>
        public async void OnFSParamsView_DroneNameChanged(NewNameChangedEventArgs e)
        {
            LogHelper.MainLog.Debug("当改变无人机名称时");
            // An empty or unchanged name is ignored. The new name is set before saving and rolled
            // back if UpdateDrone returns false.
            if (e.NewName != e.OldName && !string.IsNullOrEmpty(e.NewName))
            {
                SelectedCopterEty.Name = e.NewName.ToString();
                try
                {
                    if (await SystemEnvir.DataProvider.UpdateDrone(SystemEnvir.UserName, SelectedCopterEty) == false)
                    {
                        SelectedCopterEty.Name = e.OldName.ToString();
                    }
                    LogHelper.MainLog.Debug("改变无人机名称时完成");
                }
                catch (Exception ex)
                {
                    LogHelper.MainLog.Error(ex);
                    PrireRaMessageBox.Show(App.LangMgr.GetResource(".Cannot connect to the Internet, name change failed！"), "", PrireraMessageBoxButton.Close, PrireraMessageBoxImage.Information);
                }
            }
        }
        #endregion
    }
}
