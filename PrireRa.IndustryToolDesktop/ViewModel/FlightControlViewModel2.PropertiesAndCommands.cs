/*
 * Exposes the flight-control screen's bindable state flags and commands, covering the layout
 * toggle, parameter reading and editing, the landing-gear loop test, map wayline display, stick
 * press/release tracking and flight actions such as take-off, pause, hover and guided altitude.
 * Properties store their values through the base class's Set helper, which raises property-changed
 * for the view. Commands are created on first read and cached. Most command bodies only forward to
 * Execute… and similar methods of this class. Shared state includes _isMouseDownOrTouchDown, which
 * several press/release command pairs write. It also includes the Params list, which
 * InitParamNameListByCopterType rebuilds according to the runtime type of the copter's
 * FSParamsCache.
 */
#pragma warning disable CS0067
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PrireRa.IndustryToolDesktop.Actions;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.Views;
using GalaSoft.MvvmLight.Command;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    /// <summary>
    /// 飞行控制视图模型2
    /// </summary>
    public partial class FlightControlViewModel2 : MapAndCopterRefViewModelBase2
    {
        #region 布局相关

        /// <summary>
        /// Backing field for IsShowingLeftWin, flipped by TglStretchOfCopterListAndTrailCommand.
        /// </summary>
        private bool _isShoingwLeftWin;

        /// <summary>
        /// 是否显示左边区域
        /// </summary>
        public bool IsShowingLeftWin
        {
            get
            {
                return _isShoingwLeftWin;
            }
            set
            {
                // Set writes the field and raises property-changed so the bound layout updates.
                // Writing the field directly would skip that notification.
                Set(() => IsShowingLeftWin, ref _isShoingwLeftWin, value);
            }
        }



        /// <summary>
        /// Cached command instance, null until TglStretchOfCopterListAndTrailCommand is first read.
        /// </summary>
        private RelayCommand _tglStretchOfCopterListAndTrailCommand;
        public RelayCommand TglStretchOfCopterListAndTrailCommand
        {
            get
            {
                // The ?? assignment builds the RelayCommand on the first get and returns that same
                // instance on every later get. The other commands in this class follow the same
                // pattern.
                return _tglStretchOfCopterListAndTrailCommand
                    ?? (_tglStretchOfCopterListAndTrailCommand = new RelayCommand(
                    () =>
                    {
                        // Each execution inverts the flag, so the left area alternates: true
                        // becomes false, and false becomes true on the next press.
                        IsShowingLeftWin = !IsShowingLeftWin;
                    }));
            }
        }
        #endregion

        #region 页面刷新

        /// <summary>
        /// Backing field for IsReloadComplete, written only through the property's Set call.
        /// </summary>
        private bool _isReloadComplete;

        private CancellationTokenSource _cancelTokenSource;

        /// <summary>
        /// 是否刷新完成
        /// </summary>
        public bool IsReloadComplete
        {
            get
            {
                return _isReloadComplete;
            }
            set
            {
                Set(() => IsReloadComplete, ref _isReloadComplete, value);
            }
        }

        /// <summary>
        /// Reloading the control runs ExecuteReadParamsCommand, the same routine as
        /// ReadParamsCommand, so a reload is a fresh parameter read.
        /// </summary>
        public ICommand ReloadControlCommand
        {
            get
            {
                return _ReloadControlCommand
                    ?? (_ReloadControlCommand = new RelayCommand(
                    () =>
                    {
                        ExecuteReadParamsCommand();
                    }));
            }
        }

        private ICommand _ReloadControlCommand;

        #endregion

        #region 测试任务

        /// <summary>
        /// Backing field for TestMission.
        /// </summary>
        private MissionEx _TestMission;

        public MissionEx TestMission
        {
            get
            {
                return _TestMission;
            }
            set
            {
                // Plain assignment with no Set call, so unlike the other properties here, changing
                // TestMission raises no property-changed notification.
                _TestMission = value;
            }
        }
        #endregion

        /// <summary>
        /// One AdjustPwmAction instance is created with the view model and kept for its lifetime.
        /// The field is readonly and is never replaced.
        /// </summary>
        private readonly AdjustPwmAction _action = new AdjustPwmAction();

        #region 起落架相关

        private CancellationTokenSource _cts  ;

        /// <summary>
        /// 测试
        /// </summary>
        private CancellationTokenSource _ctsForLoopLandGear;

        /// <summary>
        /// 是否正在测试起落架
        /// </summary>
        private bool _isTestingLandGear;

        /// <summary>
        /// 循环测试起落架最大次数
        /// </summary>
        private int _LoopCountOfTestingLandGear;

        /// <summary>
        /// 循环测试起落架延时
        /// 单位：秒
        /// </summary>
        private float _LoopLandGearDelaySeconds;



        /// <summary>
        /// Backing field for PwmExecuteCommand, null until first read.
        /// </summary>
        private ICommand _PwmExecuteCommand;



        /// <summary>
        /// 是否正在测试起落架
        /// </summary>
        public bool IsTestingLandGear
        {
            get
            {
                return _isTestingLandGear;
            }
            set
            {
                // Set to true by StartTestLoopLandGearCommand and to false by
                // StopTestLoopLandGearCommand.
                Set(() => IsTestingLandGear, ref _isTestingLandGear, value);
            }
        }


        /// <summary>
        /// 循环测试起落架
        /// 最大次数
        /// </summary>
        public int LoopCountOfTestingLandGear
        {
            get
            {
                return _LoopCountOfTestingLandGear;
            }
            set
            {
                // Upper bound on loop iterations for the landing-gear test, stored with change
                // notification so the view can edit it.
                Set(() => LoopCountOfTestingLandGear, ref _LoopCountOfTestingLandGear, value);
            }
        }
        /// <summary>
        /// 循环测试起落架
        /// 延时
        /// </summary>
        public float LoopLandGearDelaySeconds
        {
            get
            {
                return _LoopLandGearDelaySeconds;
            }
            set
            {
                // Delay between loop iterations; the field's own comment gives the unit as
                // seconds.
                Set(() => LoopLandGearDelaySeconds, ref _LoopLandGearDelaySeconds, value);
            }
        }
        /// <summary>
        /// 吐出信号
        /// </summary>
        public ICommand PwmExecuteCommand
        {
            get
            {
                // The command is typed for a FrameworkElement parameter, but the body ignores it.
                return _PwmExecuteCommand
                    ?? (_PwmExecuteCommand = new RelayCommand<FrameworkElement>(
                    (ele) =>
                    {
                        // Forwards to ExecuteActionCommand with no arguments.
                        ExecuteActionCommand();
                    }));
            }
        }



        public ICommand StartTestLoopLandGearCommand
        {
            get
            {
                return _StartTestLoopLandGearCommand
                    ?? (_StartTestLoopLandGearCommand = new RelayCommand(
                    () =>
                    {
                        // Starting only sets IsTestingLandGear to true. No cancellation source or
                        // loop is created inside this command body.
                        IsTestingLandGear = true;
                    }));
            }
        }



        public ICommand StopTestLoopLandGearCommand
        {
            get
            {
                return _StopTestLoopLandGearCommand
                    ?? (_StopTestLoopLandGearCommand = new RelayCommand(
                    () =>
                    {
                        // The flag is cleared before the cancel routine runs, so anything reading
                        // IsTestingLandGear during cancellation already sees false.
                        IsTestingLandGear = false;
                        // Performs the cancellation step for the landing-gear loop after the flag
                        // is cleared.
                        ButtonOfCancelLoopLandGear();
                    }));
            }
        }



        private ICommand _StartTestLoopLandGearCommand;



        private ICommand _StopTestLoopLandGearCommand;


        #endregion

        #region 参数设置相关

        /// <summary>
        /// 参数名列表
        /// </summary>
        private readonly List<ParamModel> Params;

        /// <summary>
        /// 是否正在读取参数
        /// </summary>
        private bool _IsReadingParams;

        /// <summary>
        /// 是否已经读取参数完成
        /// </summary>
        private bool _IsGetParamListSuccess;

        /// <summary>
        /// 是否正在写参数
        /// </summary>
        private bool _IsWrittingParams;

        /// <summary>
        /// Backing field for SelectedFSParams. Its AllParams entries carry this view model's
        /// ParamModel_PropertyChanged handler while it is selected.
        /// </summary>
        private MonitoredParamsBase<ParamModel> _SelectedFSParams;

        /// <summary>
        /// Holds the TextBox most recently passed to the write-only TransferFocusTextBox property.
        /// </summary>
        private TextBox _transferFocusTextBox;

        public MonitoredParamsBase<ParamModel> SelectedFSParams
        {
            get
            {
                return _SelectedFSParams;
            }
            set
            {
                // Captures the previous set before Set overwrites the field, because its handlers
                // must still be detached afterwards.
                var oldValue = _SelectedFSParams;

                // Handlers are moved only when Set reports a real change. Assigning the same
                // instance again adds no second subscription, so each parameter keeps exactly one
                // handler.
                if (Set(() => SelectedFSParams, ref _SelectedFSParams, value))
                {
                    if (oldValue != null)
                    {
                        // Detaches from every parameter of the old set. Otherwise the old
                        // ParamModel instances would keep calling ParamModel_PropertyChanged and
                        // keep holding a reference to this view model.
                        foreach (var item in oldValue.AllParams)
                        {
                            // Null entries in AllParams are skipped rather than dereferenced.
                            if (item != null)
                                item.PropertyChanged -= ParamModel_PropertyChanged;
                        }
                    }

                    if (_SelectedFSParams != null)
                    {
                        // Subscribes to each non-null parameter of the new set. Assigning null
                        // leaves no parameter subscribed.
                        foreach (var item in _SelectedFSParams.AllParams)
                        {
                            if (item != null)
                                item.PropertyChanged += ParamModel_PropertyChanged;
                        }
                    }
                }
            }
        }



        /// <summary>
        /// 是否正在读取参数
        /// </summary>
        public bool IsReadingParams
        {
            get
            {
                return _IsReadingParams;
            }
            set
            {
                Set(() => IsReadingParams, ref _IsReadingParams, value);
            }
        }



        /// <summary>
        /// 是否正在写参数
        /// </summary>
        public bool IsWrittingParams
        {
            get
            {
                return _IsWrittingParams;
            }
            set
            {
                Set(() => IsWrittingParams, ref _IsWrittingParams, value);
            }
        }



        /// <summary>
        /// 是否已经读取参数完成
        /// </summary>
        public bool IsGetParamListSuccess
        {
            get
            {
                return _IsGetParamListSuccess;
            }
            set
            {
                Set(() => IsGetParamListSuccess, ref _IsGetParamListSuccess, value);
            }
        }
        /// <summary>
        /// Write-only property; the view supplies the TextBox and nothing here reads it back.
        /// </summary>
        public TextBox TransferFocusTextBox
        {
            set
            {
                _transferFocusTextBox = value;
            }
        }







        private ICommand _ReadParamsCommand;

        /// <summary>
        /// Second entry point to ExecuteReadParamsCommand, alongside ReloadControlCommand.
        /// </summary>
        public ICommand ReadParamsCommand
        {
            get
            {
                return _ReadParamsCommand
                    ?? (_ReadParamsCommand = new RelayCommand(
                    async () =>
                    {
                        // The lambda is declared async but contains no await, so
                        // ExecuteReadParamsCommand is called synchronously on the command's
                        // thread.
                        ExecuteReadParamsCommand();
                    }));
            }
        }

        private ICommand _EnterCommand;


        public ICommand EnterCommand
        {
            get
            {
                return _EnterCommand
                    ?? (_EnterCommand = new RelayCommand<UIElement>(
                    (ele) =>
                    {
                        
                    }));
            }
        }

        /// <summary>
        /// Backing field for IncreaseParamValueCommand.
        /// </summary>
        private ICommand _IncreaseParamValueCommand;

         
        public ICommand IncreaseParamValueCommand
        {
            get
            {
                return _IncreaseParamValueCommand
                    ?? (_IncreaseParamValueCommand = new RelayCommand<FrameworkElement>(
                    (ele) =>
                    {
                        // Passes the clicked element with true, meaning increase. The decrease
                        // command passes the same kind of element with false.
                        ChangeUpDown(ele, true);
                    }));
            }
        }




        private ICommand _DecreaseParamValueCommand;


        public ICommand DecreaseParamValueCommand
        {
            get
            {
                return _DecreaseParamValueCommand
                    ?? (_DecreaseParamValueCommand = new RelayCommand<FrameworkElement>(
                    (ele) =>
                    {
                        // Same ChangeUpDown call as the increase command, with false selecting the
                        // downward direction.
                        ChangeUpDown(ele, false);
                    }));
            }
        }


        /// <summary>
        /// 按照无人机类型初始化参数名字列表
        /// </summary>
        private void InitParamNameListByCopterType(CopterModel copterModel)
        {
            // A null copter returns before Clear, so the Params list from the previous copter
            // stays unchanged.
            if (copterModel == null)
                return;

            // Params is readonly, so it is emptied and refilled in place. This keeps entries from
            // a previously selected copter type from lingering.
            Params.Clear();

            // Any DroneCommonParamsBase contributes the same five entries first: three WPNAV
            // speeds and two RTL altitudes.
            if (copterModel.FSParamsCache is DroneCommonParamsBase)
            {
                var commonParams = copterModel.FSParamsCache as DroneCommonParamsBase;
                Params.Add(commonParams.WPNAV_SPEED);
                Params.Add(commonParams.WPNAV_SPEED_UP);
                Params.Add(commonParams.WPNAV_SPEED_DN);
                Params.Add(commonParams.RTL_ALT);
                Params.Add(commonParams.RTL_ALT_FINAL);

                // The new flight-controller variant adds four more entries, nine in total. It then
                // returns, so the old-variant check below is never reached for it.
                if (commonParams is NewFCDroneCommonParams)
                {
                    var newCommonParams = commonParams as NewFCDroneCommonParams;
                    Params.Add(newCommonParams.EV_3_METHOD_O);
                    Params.Add(newCommonParams.WPNAV_RTL_DN_MAX);
                    Params.Add(newCommonParams.LAND_SPEED_HIGH);
                    Params.Add(newCommonParams.WPNAV_LOIT_SPEED);
                    return;
                }

                // The old variant adds only FS_GCS_ENABLE, giving six entries. Any other
                // DroneCommonParamsBase subclass ends with the five common ones.
                if (commonParams is OldFCDroneCommonParams)
                {
                    var oldCommonParams = commonParams as OldFCDroneCommonParams;
                    Params.Add(oldCommonParams.FS_GCS_ENABLE);
                }
            }
            else if (copterModel.FSParamsCache is VTOLCommonParams)
            {
                // VTOL parameters use their own list in this order: the two FS entries, the
                // optional loiter speed, then the TECS climb/sink limits, trim airspeed and
                // waypoint radius.
                var vtoCommonParams = copterModel.FSParamsCache as VTOLCommonParams;
                Params.Add(vtoCommonParams.FS_GCS_ENABL);
                Params.Add(vtoCommonParams.FS_LONG_ACTN);

                // Q_WP_LOIT_SPEED is the only entry checked for null. With it present the VTOL
                // list holds 7 items, and without it 6. If FSParamsCache matches none of these
                // types, Params stays empty.
                if (vtoCommonParams.Q_WP_LOIT_SPEED != null)
                {
                    Params.Add(vtoCommonParams.Q_WP_LOIT_SPEED);
                }

                Params.Add(vtoCommonParams.TECS_CLMB_MAX);
                Params.Add(vtoCommonParams.TECS_SINK_MAX);
                Params.Add(vtoCommonParams.TRIM_ARSPD_CM);
                Params.Add(vtoCommonParams.WP_RADIUS);
            }

        }


        #endregion

        #region 地图相关

        /// <summary>
        /// Backing field for PreviewMouseDownCommand.
        /// </summary>
        private ICommand _PreviewMouseDownCommand;

        /// <summary>
        /// 是否地图上展示航线
        /// </summary>
        public bool IsShowWaylineOnMap
        {
            get
            {
                return _IsShowedWaylineOnMap;
            }
            set
            {
                // Set runs first. The wayline selection below is then recomputed on every
                // assignment, even when the flag value did not change.
                Set(() => IsShowWaylineOnMap, ref _IsShowedWaylineOnMap, value);

                // When true, the selected copter's wayline is shown. The ?. yields null when no
                // copter is selected, so nothing is drawn. When false, the selection is cleared.
                if (_IsShowedWaylineOnMap)
                    SelectedWayLine = SelectedCopterEty?.WayLine;
                else
                    SelectedWayLine = null;
            }
        }
        /// <summary>
        /// Bindable flag for whether the feet can be operated. It is only stored here with change
        /// notification.
        /// </summary>
        public bool IsCanOperationTheFeet
        {
            get
            {
                return _IsCanOperationTheFeet;
            }
            set
            {
                Set(() => IsCanOperationTheFeet, ref _IsCanOperationTheFeet, value);
            }
        }

        /// <summary>
        /// Single press flag shared by the stick, yaw and altitude controls. Releasing any one of
        /// them clears it, even if another control is still held.
        /// </summary>
        private bool _isMouseDownOrTouchDown;


        /// <summary>
        /// 是否已经显示航线在地图上
        /// </summary>
        private bool _IsShowedWaylineOnMap;



        /// <summary>
        /// 是否可以操作脚架
        /// </summary>
        private bool _IsCanOperationTheFeet;
        /// <summary>
        /// Backing fields for the commands that follow. Each stays null until its property is first
        /// read and then holds the cached RelayCommand.
        /// </summary>
        private ICommand _PreviewMouseMoveCommand;
        private ICommand _PreviewMouseUpCommand;
        private ICommand _ShowSlideToUnlockButtonCommand;
        private ICommand _UnlockDirectlyCommand;
        private ICommand _DesiredToCancelTakingOffCommand;
        private ICommand _PositionMovedCommand;
        private ICommand _MouseOrTouchDownOrUpCommand;
        private ICommand _CopterYawMouseDownCommand;
        private ICommand _CopterYawMouseUpCommand;
        private ICommand _CopterAlitudeMouseDownCommand;
        private ICommand _CopterAlitudeMouseUpCommand;
        private ICommand _TakeOffAtOnceCommand;
        private ICommand _TestGuidedPauseCommand;
        private ICommand _TestGuidedContinueCommand;
        private ICommand _TestHoverCommand;
        private ICommand _IncreaseGuidedAltCommand;
        private ICommand _DecreaseGuidedAltCommand;
        private ICommand _LockCommand;
        private ICommand _ConfirmToFavWaypointCommand;
        private ICommand _OpenLandGearCommand;
        private ICommand _CloseLandGearCommand;
        private ICommand _QLoiterCommand;
        private ICommand _RebootFCSCommand;
        private ICommand _ClickRepairableWarningInfoCommand;



        /// <summary>
        /// 驾驶杆鼠标按下或触摸按下命令
        /// </summary>
        public ICommand PreviewMouseDownCommand
        {
            get
            {
                return _PreviewMouseDownCommand
                       ?? (_PreviewMouseDownCommand = new RelayCommand(
                           () =>
                           {
                               // Marks the stick as pressed; PreviewMouseUpCommand resets the
                               // flag.
                               _isMouseDownOrTouchDown = true;
                           }));
            }
        }

        /// <summary>
        /// 驾驶杆鼠标移动命令
        /// </summary>
        public ICommand PreviewMouseMoveCommand
        {
            get
            {
                return _PreviewMouseMoveCommand
                       ?? (_PreviewMouseMoveCommand = new RelayCommand(
                           () =>
                           {

                           }));
            }
        }

        /// <summary>
        /// 驾驶杆鼠标抬起或触摸抬起命令
        /// </summary>
        public ICommand PreviewMouseUpCommand
        {
            get
            {
                return _PreviewMouseUpCommand
                       ?? (_PreviewMouseUpCommand = new RelayCommand(
                           () =>
                           {
                               // Clears the shared press flag on stick release.
                               _isMouseDownOrTouchDown = false;
                           }));
            }
        }

        public ICommand ShowSlideToUnlockButtonCommand
        {
            get
            {
                return _ShowSlideToUnlockButtonCommand
                    ?? (_ShowSlideToUnlockButtonCommand = new RelayCommand(
                    () =>
                    {
 
                    }));
            }
        }



        public ICommand UnlockDirectlyCommand
        {
            get
            {
                return _UnlockDirectlyCommand
                    ?? (_UnlockDirectlyCommand = new RelayCommand<FrameworkElement>(
                    (ele) =>
                    {
                        // The element parameter is ignored; unlocking goes straight to
                        // ExecuteUnlockCommand.
                        ExecuteUnlockCommand();
                    }));
            }
        }


        public ICommand DesiredToCancelTakingOffCommand
        {
            get
            {
                return _DesiredToCancelTakingOffCommand
                    ?? (_DesiredToCancelTakingOffCommand = new RelayCommand(
                    () =>
                    {
 
                    }));
            }
        }





        public ICommand PositionMovedCommand
        {
            get
            {
                return _PositionMovedCommand
                    ?? (_PositionMovedCommand = new RelayCommand<ControlMovedEventArgs>(
                    (e) =>
                    {

                    }));
            }
        }

        public ICommand MouseOrTouchDownOrUpCommand
        {
            get
            {
                return _MouseOrTouchDownOrUpCommand
                    ?? (_MouseOrTouchDownOrUpCommand = new RelayCommand<ControlMouseDownOrUpEventArgs>(
                    (e) =>
                    {

                    }));
            }
        }



        public ICommand CopterYawMouseDownCommand
        {
            get
            {
                return _CopterYawMouseDownCommand
                    ?? (_CopterYawMouseDownCommand = new RelayCommand(
                    () =>
                    {
                        // Yaw control press sets the same flag as the stick press.
                        _isMouseDownOrTouchDown = true;
                    }));
            }
        }


        public ICommand CopterYawMouseUpCommand
        {
            get
            {
                return _CopterYawMouseUpCommand
                    ?? (_CopterYawMouseUpCommand = new RelayCommand(
                     () =>
                     {
                         // Yaw control release clears the shared flag.
                         _isMouseDownOrTouchDown = false;
                     }));
            }
        }


        public ICommand CopterAlitudeMouseDownCommand
        {
            get
            {
                return _CopterAlitudeMouseDownCommand
                    ?? (_CopterAlitudeMouseDownCommand = new RelayCommand(
                    () =>
                    {
                        // Altitude control press sets the same shared flag.
                        _isMouseDownOrTouchDown = true;
                    }));
            }
        }



        public ICommand CopterAlitudeMouseUpCommand
        {
            get
            {
                return _CopterAlitudeMouseUpCommand
                    ?? (_CopterAlitudeMouseUpCommand = new RelayCommand(
                    () =>
                    {
                        // Altitude control release clears the shared flag.
                        _isMouseDownOrTouchDown = false;
                    }));
            }
        }




        public ICommand TakeOffAtOnceCommand
        {
            get
            {
                return _TakeOffAtOnceCommand
                    ?? (_TakeOffAtOnceCommand = new RelayCommand<UIElement>(
                    (ele) =>
                    {
                        // Unlike most commands here, take-off passes the invoking element through
                        // to ExecuteTakeOffCommand.
                        ExecuteTakeOffCommand(ele);
                    }));
            }
        }



        public ICommand TestGuidedPauseCommand
        {
            get
            {
                return _TestGuidedPauseCommand
                    ?? (_TestGuidedPauseCommand = new RelayCommand(
                    () =>
                    {
                        // Pause forwards directly to ExecutePauseCommand and takes no parameter.
                        ExecutePauseCommand();
                    }));
            }
        }



        public ICommand TestGuidedContinueCommand
        {
            get
            {
                return _TestGuidedContinueCommand
                    ?? (_TestGuidedContinueCommand = new RelayCommand(
                    () =>
                    {
                        // Continue is the counterpart of TestGuidedPauseCommand and forwards to
                        // ExecuteContinueCommand.
                        ExecuteContinueCommand();
                    }));
            }
        }



        public ICommand TestHoverCommand
        {
            get
            {
                return _TestHoverCommand
                    ?? (_TestHoverCommand = new RelayCommand(
                    () =>
                    {
                        // Hover forwards to ExecuteFlightHoverCommand.
                        ExecuteFlightHoverCommand();
                    }));
            }
        }





        /// <summary>
        /// 指引高度+ 按下指令
        /// </summary>
        public ICommand IncreaseGuidedAltCommand
        {
            get
            {
                return _IncreaseGuidedAltCommand
                    ?? (_IncreaseGuidedAltCommand = new RelayCommand(
                    () =>
                    {
                        // Each execution makes one IncreaseGuidedAltitude call.
                        IncreaseGuidedAltitude();
                    }));
            }
        }


        /// <summary>
        /// 指引高度- 按下指令
        /// </summary>
        public ICommand DecreaseGuidedAltCommand
        {
            get
            {
                return _DecreaseGuidedAltCommand
                    ?? (_DecreaseGuidedAltCommand = new RelayCommand(
                    () =>
                    {
                        // Each execution makes one DecreaseGuidedAltitude call, mirroring
                        // IncreaseGuidedAltCommand.
                        DecreaseGuidedAltitude();
                    }));
            }
        }




        public ICommand LockCommand
        {
            get
            {
                return _LockCommand
                    ?? (_LockCommand = new RelayCommand(
                    () =>
                    {
                        // Runs ExecuteUnLockConfirmCommand with no parameter.
                        ExecuteUnLockConfirmCommand();
                    }));
            }
        }



        public ICommand ConfirmToFavWaypointCommand
        {
            get
            {
                return _ConfirmToFavWaypointCommand
                    ?? (_ConfirmToFavWaypointCommand = new RelayCommand<FrameworkElement>(
                    (ele) =>
                    {
                        // Passes the invoking element to SaveCurrentPositionAsFavWaypoint along
                        // with the request to store the current position.
                        SaveCurrentPositionAsFavWaypoint(ele);
                    }));
            }
        }




        public ICommand OpenLandGearCommand
        {
            get
            {
                return _OpenLandGearCommand
                    ?? (_OpenLandGearCommand = new RelayCommand(
                    () =>
                    {
                        // Forwards to ExecuteOpenLandGearCommand, with no parameter and no
                        // test-loop flag involved.
                        ExecuteOpenLandGearCommand();
                    }));
            }
        }

        #endregion
    }
}
