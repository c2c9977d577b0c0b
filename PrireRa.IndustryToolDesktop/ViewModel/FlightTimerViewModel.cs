/*
 * Drives the aircraft loading dialog. When the window's loaded command runs, a background task
 * waits until the aircraft type and firmware are known. It then reads the home point, probes RTK
 * support and builds the parameter lists for that airframe. Depending on firmware and mode, it
 * compares or writes target values and reads each listed parameter, then loads PID, battery and
 * control data. Finally it closes the window with a dialog result. Step and MaxStep report
 * progress, and the close command ends the work early through a shared CancellationTokenSource.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using PrireRa.IndustryToolDesktop.Models;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Command;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    public class CopterExamineViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        /// <summary>
        /// 检查参数字典集合（只检测对应数值大小的参数）
        /// </summary>
        private readonly Dictionary<string, float> CheckParams = new Dictionary<string, float>();

        private PrireRa.IndustryToolDesktop.Models.CopterModel _SelectedCopterEty = null;
        /// <summary>
        /// 所选中的飞行器数据
        /// </summary>
        public PrireRa.IndustryToolDesktop.Models.CopterModel SelectedCopterEty
        {
            get { return _SelectedCopterEty; }
            set { Set("SelectedCopterEty", ref _SelectedCopterEty, value); }
        }

        /// <summary>
        /// Progress counter raised by TrySetParamsAsDestValues and the loaded command, and reset to
        /// 0 when the dialog finishes.
        /// </summary>
        int _Step = 0;
        /// <summary>
        /// 加载阶段
        /// </summary>
        public int Step
        {
            get { return _Step; }
            set
            {
                Set("Step", ref _Step, value);
            }
        }

        /// <summary>
        /// Upper bound for Step; the loaded command overwrites the default of 6 before any work
        /// starts.
        /// </summary>
        int _MaxStep = 6;
        /// <summary>
        /// 最大加载步骤
        /// </summary>
        public int MaxStep
        {
            get { return _MaxStep; }
            set
            {
                Set("MaxStep", ref _MaxStep, value);
            }
        }

        /// <summary>
        /// Token source for the current load run; a new one is created each time the loaded command
        /// runs, and CloseBtnCommand cancels it.
        /// </summary>
        CancellationTokenSource _cts = null;

        /// <summary>
        /// 获取固件版本
        /// </summary>
        /// <param name="copter">飞行器对象</param>
        private async Task GetFirmwareVersion(PrireRa.Copters.ICopter copter, CancellationTokenSource cts)
        {
            // Fixed-wing aircraft skip the wait entirely, so the caller goes on even while
            // FirmwareVersion is null.
            if (copter.ApType == PrireRa.Copters.ApType.FixedWing)
            {
                return;
            }
            var cps = copter as PrireRa.Copters.CopterImplSharedPart;

            // Polls every 500 ms while the version is unknown. For firmware 3.1.9 or later on a
            // controller where IsNewFCS is false, it also polls while UniqueId is empty. Only
            // cancellation of cts ends the wait early, by throwing OperationCanceledException out
            // of Task.Delay.
            while (copter.FirmwareVersion == null || (copter.FirmwareVersion >= CopterModel.FIRMWARE_VERSION_3_1_9 && cps != null && !cps.IsNewFCS && string.IsNullOrEmpty(copter.UniqueId)))
            {
                await Task.Delay(TimeSpan.FromMilliseconds(500), cts.Token);
            }
        }

        /// <summary>
        /// 获取基本参数信息
        /// </summary>
        /// <param name="copter">飞行器对象</param>
        /// <param name="readOnlyParams">只读的参数</param>
        private async Task GetBasicParams(PrireRa.Copters.ICopter copter, List<ParamModel> readOnlyParams, System.Threading.CancellationToken token)
        {
            // Retries each parameter until it is read. A timeout or an unknown name only logs and
            // tries again after 50 ms, so only cancellation through token stops this loop. Any
            // other exception from GetParamAsync propagates.
            foreach (var item in readOnlyParams)
            {
                while (true)
                {
                    try
                    {
                        var result = await copter.GetParamAsync(item.Name, 3000);
                        // Writes the read value into the shared ParamModel, which may be an object
                        // held by copterModel.FSParamsCache.
                        item.Value = result;
                        break;
                    }
                    catch (TimeoutException)
                    {
                        PrireRa.IndustryToolDesktop.Helpers.LogHelper.MainLog.Error($"超时{item.Name}");
                        await Task.Delay(50, token);
                    }
                    catch (ArgumentException)
                    {
                        PrireRa.IndustryToolDesktop.Helpers.LogHelper.MainLog.Error($"找不到{item.Name}");
                        await Task.Delay(50, token);
                    }
                }
                // 50 ms pause between parameters, which is also a cancellation point.
                await Task.Delay(50, token);
            }
        }

        /// <summary>
        /// 检查设置的目标参数是否匹配
        /// </summary>
        /// <param name="copter">飞行器对象</param>
        private async Task<bool> TrySetParamsAsDestValues(PrireRa.Copters.ICopter copter, System.Threading.CancellationToken token)
        {
            // First pass reads every check parameter and marks a mismatch on any exact float
            // inequality, e.g. WPNAV_SPEED read as 25 against a target of 20.
            var not_match = false;
            // On a TimeoutException the same key is read again. Other exceptions end the method
            // and propagate to the caller.
            foreach (var kv in CheckParams)
            {
                while (true)
                {
                    try
                    {
                        var getValue = await copter.GetParamAsync(kv.Key, 2000);
                        await Task.Delay(50, token);

                        if (getValue != kv.Value)
                        {
                            not_match = true;
                        }
                        break;
                    }
                    catch (TimeoutException)
                    {
                        PrireRa.IndustryToolDesktop.Helpers.LogHelper.MainLog.Error($"超时{kv.Key}");
                        await Task.Delay(50, token);
                    }
                }
            }
            // One step for the comparison pass, matching the leading 1 in the loaded command's
            // MaxStep formula.
            Step++;
            await Task.Delay(100, token);
            // Any single mismatch writes every check parameter, not only the ones that differ.
            // Each successful write adds one step.
            if (not_match)
            {
                foreach (var kv in CheckParams)
                {
                    while (true)
                    {
                        try
                        {
                            await copter.SetParamAsync(kv.Key, kv.Value, 2000);
                            ++Step;
                            await Task.Delay(50, token);
                            break;
                        }
                        catch (TimeoutException)
                        {
                            await Task.Delay(50, token);
                        }
                    }
                }
                // Once the values are written, the flag is cleared, so a run that finishes this
                // method returns false and the caller then sets Step to MaxStep.
                not_match = false;
            }
            return not_match;
        }

        /// <summary>
        /// 尝试获取动力套件一体机回家点位
        /// </summary>
        /// <param name="copterModel">飞行器数据</param>
        private async Task TryGetHomePositionWingAsync(PrireRa.IndustryToolDesktop.Models.CopterModel copterModel)
        {
            // Only EHCopter instances are queried; anything else, or a null model, leaves
            // HomeWaypointFromFCS untouched.
            if (!(copterModel?.Copter is PrireRa.Copters.EHCopter copter))
            {
                return;
            }

            var homeMission = await copter.GetHomePositionAsync(timeoutMilliseconds: 2000).ConfigureAwait(false);
            // A null reply within the 2000 ms timeout keeps the previous home point.
            if (homeMission != null)
            {
                copterModel.HomeWaypointFromFCS = new GMap.NET.PointLatLng(homeMission.Latitude, homeMission.Longitude);
            }
        }

        /// <summary>
        /// 判断RTK是否支持
        /// </summary>
        /// <param name="copterModel">飞行器数据</param>
        /// <param name="copter">飞行器对象</param>
        private async Task TryCheckIfRTKSupported(PrireRa.IndustryToolDesktop.Models.CopterModel copterModel, PrireRa.Copters.ICopter copter)
        {
            try
            {
                // Only the presence of GPS_FIX_LEVEL matters; the read value is discarded. Timeout
                // or unknown name means no RTK, and other exceptions propagate.
                var pl = await copter.GetParamAsync("GPS_FIX_LEVEL", 2000).ConfigureAwait(true);
                copterModel.IsSupportedRTK = true;
            }
            catch (Exception ex) when (ex is TimeoutException || ex is ArgumentException)
            {
                copterModel.IsSupportedRTK = false;
            }
        }
        
        /// <summary>
        /// 加载飞行器默认参数
        /// </summary>
        private void InitParamsForCopter(PrireRa.IndustryToolDesktop.Models.CopterModel copterModel)
        {
            // Returns before clearing the lists for a null model or a non-EHCopter, so lists from
            // an earlier call stay in place.
            if (copterModel == null) return;
            var copter = copterModel.Copter as PrireRa.Copters.EHCopter;
            if (copter==null)
            {
                return;
            }
            var IsNewFCS = copter?.IsNewFCS;
            // Both collections are rebuilt from scratch on each call, so a repeated load does not
            // stack duplicate entries.
            CheckParams.Clear();
            ReadOnlyParams.Clear();
            // A multirotor whose IsNewFCS is null, or an aircraft of unknown type, falls through
            // both branches and leaves both lists empty.
            if (copter.ApType == PrireRa.Copters.ApType.MultiRotor && IsNewFCS.HasValue)
            {
                if (IsNewFCS.Value == true)
                {

                    // Reuses an existing cache object of the right kind so values read earlier
                    // stay bound; otherwise it creates a new one and stores it on the model.
                    var CommonParams = copterModel.FSParamsCache as NewFCDroneCommonParams;
                    if (CommonParams == null)
                    {
                        copterModel.FSParamsCache = CommonParams = new NewFCDroneCommonParams();
                    }
                    // For these four types the maximums of WPNAV_RTL_DN_MAX and LAND_SPEED_HIGH
                    // are set to 200.
                    if (copter.CopterType == PrireRa.Copters.PrireRaCopterType.TM_30
                        || copter.CopterType == PrireRa.Copters.PrireRaCopterType.TM_30R
                        || copter.CopterType == PrireRa.Copters.PrireRaCopterType.TMP_30B
                        || copter.CopterType == PrireRa.Copters.PrireRaCopterType.TMP_30Z
                        )
                    {
                        CommonParams.WPNAV_RTL_DN_MAX.MaxValue = 200;
                        CommonParams.LAND_SPEED_HIGH.MaxValue = 200;
                    }
                    ReadOnlyParams.Add(CommonParams.EV_3_METHOD_O);
                    ReadOnlyParams.Add(CommonParams.WPNAV_RTL_DN_MAX);
                    ReadOnlyParams.Add(CommonParams.LAND_SPEED_HIGH);
                    ReadOnlyParams.Add(CommonParams.WPNAV_LOIT_SPEED);
                    // Depends on IsSupportedRTK being set beforehand, which the loaded command
                    // does by calling TryCheckIfRTKSupported first.
                    if (copterModel.IsSupportedRTK)
                    {
                        ReadOnlyParams.Add(CommonParams.GPS_FIX_LEVEL);
                    }
                }
                else
                {
                    var CommonParams = copterModel.FSParamsCache as OldFCDroneCommonParams;
                    if (CommonParams == null)
                    {
                        copterModel.FSParamsCache = CommonParams = new OldFCDroneCommonParams();
                    }
                    ReadOnlyParams.Add(CommonParams.FS_GCS_ENABLE);
                    // Target values that TrySetParamsAsDestValues compares and writes. Only the
                    // branch where IsNewFCS is false fills CheckParams.
                    CheckParams.Add("WPNAV_SPEED", 20);
                    CheckParams.Add("WPNAV_SPEED_UP", 150);
                    CheckParams.Add("WPNAV_SPEED_DN", 100);
                    CheckParams.Add("FS_GCS_ENABLE", 1);
                }
                // Adds the parameters shared by both controller kinds whenever the cache derives
                // from DroneCommonParamsBase.
                var pcc = copterModel.FSParamsCache as DroneCommonParamsBase;
                if (pcc != null)
                {
                    ReadOnlyParams.Add(pcc.WPNAV_SPEED);
                    ReadOnlyParams.Add(pcc.WPNAV_SPEED_UP);
                    ReadOnlyParams.Add(pcc.WPNAV_SPEED_DN);
                    ReadOnlyParams.Add(pcc.RTL_ALT);
                    ReadOnlyParams.Add(pcc.RTL_ALT_FINAL);
                }
                // Multirotor take-off altitude defaults to its minimum of 15, within the range 15
                // to 500.
                copterModel.TakeOffAltitude.Value = 15;
                copterModel.TakeOffAltitude.MinValue = 15;
                copterModel.TakeOffAltitude.MaxValue = 500;
            }
            else if (copter.ApType == PrireRa.Copters.ApType.FixedWing)
            {
                FixedWingCommonParams CommonParams;
                if (copter.CopterType == PrireRa.Copters.PrireRaCopterType.VTOL_15)
                {
                    var vtolParams = copterModel.FSParamsCache as VTOLCommonParams;
                    if (vtolParams == null)
                    {
                        copterModel.FSParamsCache = vtolParams = new VTOLCommonParams();
                    }
                    CommonParams = vtolParams;
                    if ((CommonParams as VTOLCommonParams)?.Q_WP_LOIT_SPEED != null)
                    {
                        ReadOnlyParams.Add((CommonParams as VTOLCommonParams)?.Q_WP_LOIT_SPEED);
                    }
                }
                else if (copterModel.FSParamsCache?.GetType() == typeof(FixedWingCommonParams))
                {
                    CommonParams = copterModel.FSParamsCache as FixedWingCommonParams;
                }
                else
                {
                    CommonParams = new FixedWingCommonParams();
                    copterModel.FSParamsCache = CommonParams;
                }
                ReadOnlyParams.Add(CommonParams.FS_GCS_ENABL);
                ReadOnlyParams.Add(CommonParams.FS_LONG_ACTN);
                ReadOnlyParams.Add(CommonParams.TRIM_ARSPD_CM);
                ReadOnlyParams.Add(CommonParams.TECS_CLMB_MAX);

                ReadOnlyParams.Add(CommonParams.TECS_SINK_MAX);
                ReadOnlyParams.Add(CommonParams.WP_RADIUS);

                // Fixed-wing take-off altitude defaults to its minimum of 45, within the range 45
                // to 500.
                copterModel.TakeOffAltitude.Value = 45;
                copterModel.TakeOffAltitude.MinValue = 45;
                copterModel.TakeOffAltitude.MaxValue = 500;
            }
        } 

        /// <summary>
        /// 只读参数
        /// </summary>
        private List<ParamModel> ReadOnlyParams => _ReadOnlyParams;

        /// <summary>
        /// Backing list filled by InitParamsForCopter and read by GetBasicParams.
        /// </summary>
        readonly private List<ParamModel> _ReadOnlyParams = new List<ParamModel>();

        /// <summary>
        /// 是否只获取固件版本
        /// </summary>
        public bool IsOnlyCheckFirmwareVersion { protected get; set; } = false;

        /// <summary>
        /// Created lazily on first access and reused afterwards.
        /// </summary>
        ICommand _LoadedCommand = null;
        /// <summary>
        /// 页面加载命令
        /// </summary>
        public ICommand LoadedCommand
        {
            get
            {
                return _LoadedCommand ?? (_LoadedCommand = new RelayCommand<Window>(async (win) =>
                {
                    // Requires the window, the selected model and its copter object; if any is
                    // missing, nothing happens and the window stays open.
                    if (win == null)
                        return;
                    var copterModel = SelectedCopterEty;
                    if (copterModel == null)
                        return;
                    var copter = copterModel.Copter;
                    if (copter == null)
                        return;

                    // Keeps the close button disabled until the background task starts, where it
                    // is enabled again.
                    IsEnabledCloseBtn = false;
                    bool notMatch = false;

                    _cts = new CancellationTokenSource();
                    try
                    {
                        await Task.Run(async () =>
                        {
                            Step = 0;
                            IsEnabledCloseBtn = true;
                            // Reads CheckParams.Count at this point, before InitParamsForCopter
                            // refills it: one comparison step, one per written parameter and one
                            // more. With four entries this gives 1 + 4 + 1 = 6.
                            MaxStep = 1 + CheckParams.Count + 1;
                            // Waits in 500 ms steps until the aircraft type is known, because
                            // every later branch depends on it.
                            while (copter.ApType ==PrireRa.Copters.ApType.Unknown)
                            {
                                await Task.Delay(500, _cts.Token);
                            }
                            if (copter.ApType == PrireRa.Copters.ApType.MultiRotor)
                            {
                                await GetFirmwareVersion(copter, _cts);
                            }

                            await TryGetHomePositionWingAsync(copterModel);

                            await TryCheckIfRTKSupported(copterModel, copter).ConfigureAwait(true);

                            // Must run after the RTK probe and before the parameter steps, since
                            // it builds CheckParams and ReadOnlyParams.
                            InitParamsForCopter(copterModel);

                            // Firmware older than 3.1.9 or unknown skips the comparison and jumps
                            // straight to MaxStep.
                            if (copter.FirmwareVersion != null && copter.FirmwareVersion >= CopterModel.FIRMWARE_VERSION_3_1_9)
                            {
                                if (!IsOnlyCheckFirmwareVersion)
                                {
                                    notMatch = await TrySetParamsAsDestValues(copter, _cts.Token).ConfigureAwait(true);
                                }
                                if (!notMatch)
                                {
                                    Step = MaxStep;
                                }
                            }
                            else
                            {
                                Step = MaxStep;
                            }

                            if (!IsOnlyCheckFirmwareVersion && copterModel.FSParamsCache != null)
                            {
                                var t = copterModel.FSParamsCache.GetType();
                                // IsInitializating stays true while GetBasicParams writes values
                                // into the cache. If the read is cancelled, the flag is not reset
                                // here.
                                copterModel.FSParamsCache.IsInitializating = true;
                                await GetBasicParams(copter, ReadOnlyParams, _cts.Token).ConfigureAwait(true);
                                copterModel.FSParamsCache.IsInitializating = false;
                            }

                            // Casts the copter to CopterImplSharedPart and chooses the PID
                            // parameter set by controller kind.
                            if (((copter as PrireRa.Copters.CopterImplSharedPart).IsNewFCS))
                            {
                                copterModel.PIDParams = new NewPIDParams();
                            }
                            else
                            {
                                copterModel.PIDParams = new OldPIDParams();
                            }
                            await copterModel.GetBatteryVersion(_cts.Token).ConfigureAwait(true);

                            await copterModel.InitLoadControlViewModels(token: _cts.Token).ConfigureAwait(true);
                        });
                    }
                    catch (OperationCanceledException)
                    {
                        notMatch = true;
                    }
                    {
                        Step = 0;
                        try
                        {
                            // WPF throws when DialogResult is set on a window not shown with
                            // ShowDialog; that case is swallowed so Close still runs.
                            win.DialogResult = !notMatch;
                        }
                        catch { }
                        win.Close();
                    }
                }
                , false));
            }
        }

        /// <summary>
        /// 是否启用关闭窗口按钮
        /// </summary>
        public bool IsEnabledCloseBtn
        {
            get { return _IsEnabledCloseBtn; }
            set { Set("IsEnabledCloseBtn", ref _IsEnabledCloseBtn, value); }
        }

        /// <summary>
        /// Backing field; false until the loaded command's background task enables the button.
        /// </summary>
        bool _IsEnabledCloseBtn = false;

        /// <summary>
        /// Created lazily on first access and reused afterwards.
        /// </summary>
        ICommand _CloseBtnCommand = null;
        /// <summary>
        /// 点击关闭按钮命令(右上角关闭按钮)
        /// </summary>
        public ICommand CloseBtnCommand
        {
            get
            {
                return _CloseBtnCommand ?? (_CloseBtnCommand = new RelayCommand<UIElement>((e) =>
                {
                    // Cancelling makes the pending load end through its OperationCanceledException
                    // handler, which sets the dialog result and closes the window as well. The
                    // null check covers a close before any load started.
                    _cts?.Cancel();
                    try
                    {
                        // Closes whichever window contains the clicked element. Exceptions from
                        // finding or closing the window are swallowed.
                        Window.GetWindow(e)?.Close();
                    }
                    catch (Exception)
                    {
                    }
                }, false));
            }
        }
    }
}
