/*
 * Writes a waypoint route to a copter and can then start it flying. A messenger message for the
 * selected copter goes to WriteWayline, whose WriteState result is broadcast back and may trigger
 * StartWayline. WriteWayline uses the copter's IsEnabledWriteWpList flag as a lock: it clears the
 * flag for the whole write and sets it back afterwards. StartWayline switches the copter to auto
 * mode and starts or resumes the mission queue monitor. Before that it sets the WP_RESTART
 * parameter through TrySetFSParam, which reports a timeout as false.
 */
using PrireRa.CommercialServices.Models;
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Actions;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.Views;
using GalaSoft.MvvmLight.Command;
using GMap.NET;
using GMap.NET.WindowsPresentation;
using NLog.Fluent;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using CommonServiceLocator;
using System.Windows.Controls;
using PrireRa.IndustryToolDesktop.Managers;
using FlightMode = PrireRa.Copters.FlightMode;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    public partial class FlightControlViewModel2 : MapAndCopterRefViewModelBase2
    {
        private async void TryWritingWayLineFromSimpleAction(TryWritingWayLineFromSimpleActionMvvmMsg e)
        {
            // Messages aimed at any copter other than the selected one are ignored, so no done
            // message is sent for them.
            if (SelectedCopterEty != e.TargetCopterModel)
            {
                return;
            }

            var writedWayLineDoneMvvmMsg = new WritedWayLineDoneMvvmMsg();
            writedWayLineDoneMvvmMsg.SrcCopterModel = e.TargetCopterModel;
            writedWayLineDoneMvvmMsg.RequestSender = e.Source;

            // Despite its name, IsSucceeded holds a WriteState, so Failed and InBusy are separate
            // outcomes. Interactive dialogs are suppressed here, but the busy notice is still
            // shown.
            writedWayLineDoneMvvmMsg.IsSucceeded = await WriteWayline(e.TargetCopterModel, e.Wayline, true, e.TryHoverBeforeWriting);
            if (writedWayLineDoneMvvmMsg.IsSucceeded == WriteState.Succeed)
            {
                e.TargetCopterModel.IsWaylineFromSimpleAction = true;
                // The done message is sent before the optional auto-start, and the failure path
                // below sends the same message.
                MessengerInstance.Send(writedWayLineDoneMvvmMsg);
                // The flag was set true just above, so StartWayline is called with forced restart
                // and on non-IOP copters skips the continue-or-restart question.
                if (e.IsDoneThenAutoExecute)
                    await StartWayline(e.TargetCopterModel, e.TargetCopterModel.IsWaylineFromSimpleAction);
            }
            else
                MessengerInstance.Send(writedWayLineDoneMvvmMsg);
        }

        private async Task<WriteState> WriteWayline(CopterModel copterModel, WayLine srcWayLine
            , bool isSilent = false, bool tryHoverBeforeWritting = false)
        {
            // Failed is the default result, returned unchanged for a null copter, queue manager or
            // route, and whenever a write is already in progress.
            var ret = WriteState.Failed;
            if (null == copterModel)
                return ret;
            var queueManager = copterModel.MissionQueueManager;
            if (null == queueManager || null == srcWayLine)
                return ret;

            // While another write holds this flag false, the call falls to the else branch and
            // only shows a "busy writing" notice.
            if (copterModel.IsEnabledWriteWpList)
            {
                WayLine dstWayLine;
                // From here on the expanded dstWayLine is what gets checked, written and stored,
                // not srcWayLine.
                WayLineHelper.ExpendWayline(srcWayLine, out dstWayLine);
                
                if (!CheckIfAllSupportedWaypointForCopter(copterModel, dstWayLine))
                    return ret;

                // The previous route is kept so the history entry can record both the old and the
                // new route.
                var oldWayLine = copterModel.WayLine;

                // Clearing the flag before the try block blocks re-entry during the awaits below.
                // Every later exit restores it.
                copterModel.IsEnabledWriteWpList = false;
                copterModel.IsShowImportWayLinePopup = false;

                try
                {
                    // The queue monitor is stopped before new missions are written. It is started
                    // again only by StartWayline.
                    queueManager.StopMonitor();

                    // Stretch and timespan are computed before the write, so the route stored on
                    // success already carries them.
                    dstWayLine.Stretch = WayLineHelper.CalWayPointsStretch(dstWayLine, out var timespan);
                    dstWayLine.Timespan = timespan;

                    if (copterModel.Copter is CopterImplSharedPart copterImpl)
                    {
                        //目前官方定的是新飞控、1.0.8.168 以上的程序 才能写航线
                        if (copterImpl.ApType == ApType.APTYPE_IOP)
                        {
                            // Iterating backwards lets RemoveAt drop an item without shifting
                            // indices that have not yet been visited.
                            for (int i = dstWayLine.SubItems.Count - 1; i >= 0; i--)
                            {
                                if (!(dstWayLine.SubItems[i] is MissionEx mission))
                                    continue;
                                if (mission.Command == FlightCommand.NAV_SCENE)
                                {
                                    dstWayLine.SubItems.RemoveAt(i);//过滤掉原地旋转
                                }

                                // A NAV_SCENE item already removed is still checked here through
                                // the mission variable. Because of this check, one takeoff-camera
                                // action on an E600 rejects the whole route.
                                if (copterImpl.CopterType == PrireRaCopterType.E600 && mission.ActionType == FlightActionType.FACTIONTYPE_TAKEOFF_CAMERAPERP)
                                {
                                    if(!isSilent)
                                        PrireRaMessageBox.Show(App.LangMgr.GetResource("航线中不允许添加自动起飞动作"),btnResult: PrireraMessageBoxButton.Close,image: PrireraMessageBoxImage.Error);
                                    // This early return skips the flag reset after the catch, so
                                    // the flags are restored here.
                                    copterModel.IsShowImportWayLinePopup = false;
                                    copterModel.IsEnabledWriteWpList = true;
                                    return ret;
                                }
                            }
                        }
                    }

                    #region 尝试悬停
                    if (tryHoverBeforeWritting)
                        await copterModel.Copter.HoverAsync();
                    #endregion

                    // If any sub-item is not an IMission, Cast throws InvalidCastException. The
                    // catch below logs it and the method returns Failed.
                    var waypoints = dstWayLine.SubItems.Cast<IMission>().ToList();
                    var writeResult = await queueManager.WriteMissions(waypoints);
                    ret = writeResult.IsSucceed;
                    if (WriteState.Succeed == writeResult.IsSucceed)
                    {
                        // The local mission list and the stored route are updated only after the
                        // copter accepted the write.
                        queueManager.SetMissions(waypoints);

                        #region 当新航线写完时，更新复制过来的副本航线信息
                        // The route copy is revised before it becomes the copter's current
                        // WayLine.
                        ReviseWayLine(copterModel, dstWayLine);
                        #endregion

                        copterModel.WayLine = dstWayLine;

                        IsShowWaylineOnMap = IsShowWaylineOnMap;//强制ci航线重新在地图上显示出来 

                        RunOnUIThread(() =>
                        {
                            History(copterModel, "WriteWayLineFromMap", oldWayLine, dstWayLine);
                        }, false);

                        if (!isSilent)
                            RunOnUIThread(() =>
                            {
                                PrireRaMessageBox.Show(App.LangMgr.GetResource("写航线成功，请检查设备是否已自动认证"));
                            });
                    }
                    else if (writeResult.IsSucceed == WriteState.Failed)
                    {
                        if (!isSilent)
                            RunOnUIThread(() =>
                            {
                                PrireRaMessageBox.Show(App.LangMgr.GetResource("写航线失败"));
                            });
                    }
                    else if (writeResult.IsSucceed == WriteState.InBusy)
                    {
                        RunOnUIThread(() =>
                        {
                            PrireRaMessageBox.Show(App.LangMgr.GetResource("无人机忙碌中，请稍后再试"));
                        });
                    }
                }
                catch (Exception e)
                {
                    // Any exception during the write is logged and reported as Failed, and the
                    // flags are then reset below as usual.
                    LogHelper.MainLog.Error(e);
                    ret = WriteState.Failed;
                }

                // This runs after success, failure, busy and caught exceptions alike, re-enabling
                // writes and hiding the import popup.
                copterModel.IsShowImportWayLinePopup = false;
                copterModel.IsEnabledWriteWpList = true;
            }
            else
                if (!isSilent)
                RunOnUIThread(() =>
                {
                    PrireRaMessageBox.Show(App.LangMgr.GetResource("设备正在写航线，请稍后再试"));
                });

            return ret;
        }

        /// <summary>
        /// 启动航线
        /// </summary>
        /// <param name="copterModel">指定飞行器</param>
        /// /// <param name="bFoceToRestart">true:强制重传开始航点序号</param>
        async Task StartWayline(CopterModel copterModel, bool bFoceToRestart = false)
        {
            // A null copter model, copter or queue manager makes this a silent no-op.
            if (null == copterModel) return;
            var copter = copterModel.Copter;
            if (null == copter) return;

            var queueManager = copterModel.MissionQueueManager;
            if (null == queueManager) return;
            copterModel.IsShowSlideToUnlockView = false;

            #region 启动航线
            // IOP copters go straight to auto and start monitoring, with no WP_RESTART handling or
            // user prompt.
            if (copter.ApType == ApType.APTYPE_IOP)
            {
                await copter.AutoAsync();
                await queueManager.StartMonitorAsync();
            }
            else
            {
                // On the old flight controller isCopterHaveLocked is always false, and isOldFCS
                // carries the locked case instead.
                bool isOldFCS = !copter.IsNewFCS,//当时老飞控的话，代表是TF62
                isCopterHaveLocked = copter.IsNewFCS &&
                                     (!copter.IsUnlocked || copter.Mode == FlightMode.IDLE);//新飞控,已经重启，或者在桌面状态

                try
                {
                    // A forced restart also happens for any WorkResult other than Canceled. For
                    // example, a new-FCS copter that is unlocked and not IDLE, with WorkResult
                    // Canceled, fails all three tests and gets the continue-or-restart question.
                    // An old-FCS copter in Rc_Ready restarts directly.
                    if (bFoceToRestart || queueManager.WorkResult != WorkResult.Canceled//未手动停止时，需要强制重启航线
                        || isCopterHaveLocked//新飞控，上锁时
                        || isOldFCS && (copter.State == CopterState.Rc_Ready || copter.State == CopterState.Fc_Ready))//老飞控，锁定时
                    {
                        // WP_RESTART 1 is paired with StartMonitorAsync, and 0 with
                        // ContinueMonitorAsync below.
                        bool result = await TrySetFSParam(copterModel, "WP_RESTART", 1f);
                        if (result)
                        {
                            await copter.AutoAsync();
                            await queueManager.StartMonitorAsync();
                        }
                        else
                        {
                            PrireRaMessageBox.Show(App.LangMgr.GetResource("起飞航线失败，请尝试重新连接后在试"), "", PrireraMessageBoxButton.Close, PrireraMessageBoxImage.Information);
                        }
                    }
                    else     //当设备处于暂停中，继续航线
                    {
                        // Only Yes and No are acted on. Any other dialog result leaves the copter
                        // unchanged.
                        var ret = PrireRaMessageBox.Show(App.LangMgr.GetResource("是否重新开始航线"), "", PrireraMessageBoxButton.YesNo, PrireraMessageBoxImage.Question);
                        if (ret == MessageBoxResult.No)
                        {
                            var result = await TrySetFSParam(copterModel, "WP_RESTART", 0f);
                            if (result)
                            {
                                await copter.AutoAsync();
                                await queueManager.ContinueMonitorAsync();
                            }
                            else
                            {
                                PrireRaMessageBox.Show(App.LangMgr.GetResource("起飞航线失败，请尝试重新连接后在试"), "", PrireraMessageBoxButton.Close, PrireraMessageBoxImage.Information);
                            }
                        }
                        else if (ret == MessageBoxResult.Yes)
                        {
                            var result = await TrySetFSParam(copterModel, "WP_RESTART", 1f);
                            if (result)
                            {
                                await copter.AutoAsync();
                                await queueManager.StartMonitorAsync();
                            }
                            else
                            {
                                PrireRaMessageBox.Show(App.LangMgr.GetResource("起飞航线失败，请尝试重新连接后在试"), "", PrireraMessageBoxButton.Close, PrireraMessageBoxImage.Information);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Failures here are only logged at Debug level, and the caller is not told the
                    // start failed.
                    LogHelper.MainLog.Debug(string.Format("StartWayline error, copter: {0}, {1}", copterModel.Name, ex));
                }
            }
            #endregion
        }

        async Task<bool> TrySetFSParam(CopterModel copterModel,string key, float value)
        {
            try
            {
                // The parameter is written only when its current value differs. For example,
                // reading 1 when 1 is requested skips the set and still returns true.
                var val = await copterModel.Copter.GetParamAsync(key);
                if (val != value)
                    await copterModel.Copter.SetParamAsync(key, value);
                return true;
            }
            catch (TimeoutException)
            {
                return false;
            }
        }
    }
}
