using PrireRa.CommercialServices.Models;
using PrireRa.Copter.ClientSdk;
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Actions;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Managers;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.Views;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Threading;
using GMap.NET;
using GMap.NET.WindowsPresentation;
using log4net.Config;
using MissionPlanner;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Shapes;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    public partial class FlightControlViewModel2 : MapAndCopterRefViewModelBase2
    {
        protected override void OnMapView_MouseClick(object sender, MapClickEventArgs e)
        {
            if (IsAllowedGuided && IsAllowedGuidedState(out CopterModel copterModel, out CopterImplSharedPart implPart)) {
                var needMaxAltitude = implPart.ApType == ApType.Driver ? 40 : 15;
                if (implPart.Altitude >= needMaxAltitude) {
                    _goMarker.Position = e.Poistion;
                    IsGoMarkerSimple = copterModel.SelectedSimpleAction is EasyMultiPointSimpleActionViewModel;
                     MessengerInstance.Send(new SetGoPointMvvmMsg(_goMarker.Position, SelectedCopterEty));
                    if (IsShowedGoMarker == false) {
                        IsShowedGoMarker = true;
                        if (_timer.IsEnabled) {
                            _timer.Stop();
                        }
                        _timer.Start();
                    }
                    _goMarkerShowedTime = DateTime.Now;
                } else {
                    VoiceHelper.VoiceCommandModeNeedAltitudeThan(copterModel, needMaxAltitude);
                }
            }

            _preUiOperationTime = DateTime.Now;
        }

        private async void MarkerGo_MouseDownOrTouchUp(object sender, RoutedEventArgs e)
        {

        }
        private void MarkerGo_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (IsAllowedGuided) {
                IsShowedGoMarker = false;
            }
        }

        private void MarkerGo_PreviewTouchDown(object sender, TouchEventArgs e)
        {
            e.Handled = true;
            (sender as FrameworkElement)?.CaptureTouch(e.TouchDevice);
        }

        private void MarkerGo_SliderOfAltStartedChanged(object sender, RoutedEventArgs e)
        {
            MapView.StopManipulating = true;
            MapView.CanDragMap = false;
            _isStartedModifyedGuidedAlt = true;
        }

        private void MarkerGo_SliderOfAltEndedChanged(object sender, RoutedEventArgs e)
        {
            MapView.StopManipulating = false;
            MapView.CanDragMap = true;
            _goMarkerShowedTime = DateTime.Now;
            _isStartedModifyedGuidedAlt = false;
        }

        private void OnDesireToHideGOMarker(DesireToHideGOMarkerMvvmMsg msg)
        {
            if (IsShowedGoMarker) {
                IsShowedGoMarker = false;
            }
        }

        public FlightControlViewModel2() : base()
        {
            _isReloadComplete = true;
            _TestMission = new MissionEx() { ActionType = FlightActionType.TakeOff };
            _action = new AdjustPwmAction();
            _LoopLandGearDelaySeconds = 20;
            Params = new List<ParamModel>();
            _IsShowedWaylineOnMap = true;
            _IsCanOperationTheFeet = true;
            _IsAllowedLoginBtnEnabled = true;

            _collectionViewModelOfFlightPlan = new GetWayLinePagedListViewModel();
            _timer = new System.Windows.Threading.DispatcherTimer();
            _timer.Interval = TimeSpan.FromMilliseconds(250);
            _timer.Tick += Timer_Tick;
            _timer.Start();

            InitCopterListManage();
            InitCopterMap();
            InitForFlightTrail();
            RecordHelper.Init();
        }

        public override void Dispose()
        {
            _timer.Tick -= Timer_Tick;
            _timer.Stop();
            base.Dispose();
            RecordHelper.Release();
            DisposeCopterListManage();
            DisposeCopterMap();

            foreach (var item in CollectionViewModel.Collection) {
                if (item.Copter.IsConnected) {
                    item.Copter.DisconnectAsync().Wait();
                    item.DisposeLoadControlViewModels();
                }
            }
        }
        protected override void OnMainWindowClosing(MainWindowClosingMvvmMsg e)
        {
            if (CollectionViewModel.Collection.Any(p => p.Copter.IsConnected) &&
                PrireRaMessageBox.Show(App.LangMgr.GetResource("IsCloseClient"), string.Empty, PrireraMessageBoxButton.YesNo, PrireraMessageBoxImage.Question) == MessageBoxResult.No) {
                e.Cancel = true;
                return;
            }

            base.OnMainWindowClosing(e);
            WriteDefaultMapPositionToConfig("NoConnected");
            Dispose();
        }
        #region 定时调用
        private void Timer_Tick(object sender, EventArgs e)
        {
            _countSumTick++;
            TimerInvokeForFlightTrail();

            if (_countSumTick % 4 == 0) {
                TimerInvokeForCopterMap();
            }
            if (_countSumTick % 8 == 0) {
                var copterModel = SelectedCopterEty;
                if (copterModel != null) {
                    copterModel.RemoveLastItemFromBmsTextWarning();
                    if (isGettingLocationNameIntervel == null) {
                        isGettingLocationNameIntervel = SimpleIoc.Default.GetInstance<FeatureConfigBase>().IsGettingLocationNameInterval;
                    }
                    if (isGettingLocationNameIntervel == true && copterModel.Copter?.IsConnected == true) {
                        var copterMarker = copterModel.CopterMapContext?.CopterMarker;
                        if (copterMarker != null) {
                            copterModel.LocationName = AMapLocationHelper.GetLocationName(copterMarker.Position.Lat, copterMarker.Position.Lng, 1500);
                            if (string.IsNullOrEmpty(copterModel.LocationName)) {
                                copterModel.LocationName = "坐标转换中...";
                            }
                        }
                    }
                }
            }

            if (_countSumTick == 8) {
                _countSumTick = 0;
            }
        }

        #endregion

        #region FlightPlan

        public bool HasFlightPlanToSelect
        {
            get => _HasFlightPlanToSelect;
            set => Set("HasFlightPlanToSelect", ref _HasFlightPlanToSelect, value);
        }

        public ICommand NewTextSubmitedCommand
        {
            get
            {
                if (_NewTextSubmitedCommand == null)
                    _NewTextSubmitedCommand = new RelayCommand<NewNameChangedEventArgs>(
                     (e) =>
                     {
#pragma warning disable CS4014 // 由于此调用不会等待，因此在调用完成前将继续执行当前方法
                         NewTextSubmited(e);
#pragma warning restore CS4014 // 由于此调用不会等待，因此在调用完成前将继续执行当前方法
                     });
                return _NewTextSubmitedCommand;
            }
        }

        public ICommand PlaybackCommand
        {
            get
            {
                if (_PlaybackCommand == null) _PlaybackCommand = new RelayCommand<FrameworkElement>(PlaybackAction, false);
                return _PlaybackCommand;
            }
        }

        public GetWayLinePagedListViewModel CollectionViewModelOfFlightPlan { get => _collectionViewModelOfFlightPlan; }

        public ICommand ShowFlightPlansToSelectCommand
        {
            get
            {
                if (_ShowFlightPlansToSelectCommand == null)
                    _ShowFlightPlansToSelectCommand = new RelayCommand(
                        () =>
                        {
                            RequestWaylineListForFlightPlanToolControl();
                        }, false);
                return _ShowFlightPlansToSelectCommand;
            }
        }

        public ICommand ClosePopupCommand
        {
            get
            {
                if (_ClosePopupCommand == null)
                    _ClosePopupCommand = new RelayCommand(
                        () =>
                        {


                        });
                return _ClosePopupCommand;
            }
        }

#if FLIGHTCONTROL_UNBUILT // uncalled; needs members that exist nowhere in the repo (README: parts under #if)
        public ICommand StartFromHereCommand
        {
            get
            {
                if (_StartFromHereCommand == null)
                    _StartFromHereCommand = new RelayCommand<ListBoxItem>(
                        (listboxitem) =>
                        {
                            Log4NetHelper.FileLog.Debug("Start From Here Action Model");
                            startFormHereDecorator.Visibility = System.Windows.Visibility.Collapsed;
                            startFormHereChangedAction = null;

                            var flightActionViewModel = listboxitem.DataContext as FlightActionViewModel;
                            if (flightActionViewModel == null) return;

                            var copterModel = flightActionViewModel.MissionEx.CopterModelBelongTo;
                            if (copterModel == null) return;

                            copterModel.IsStartFromHere = !copterModel.IsStartFromHere;
                            if (copterModel.IsStartFromHere) {
                                return;
                            }

                            GMapRoute trailFromHomeToFirstGoToWp = copterModel.CopterMapContext?.TrailFromHomeToFirstGoToWp;
                            if (trailFromHomeToFirstGoToWp != null) {
                                ((FrameworkElement)(trailFromHomeToFirstGoToWp.Shape))?.BeginAnimationForCoptermark(1);
                                trailFromHomeToFirstGoToWp.Shape.Visibility = Visibility.Visible;
                            }

                            if (flightActionViewModel.Parent is CircleAngleCondition) {
                                foreach (var item in ((CircleAngleCondition)(flightActionViewModel.Parent)).WaylineOfCircle.VisibleWaylineItemViewModels) {
                                    UpdataTrailFromHomeToFirstGoToWp(item, item.Latitude, item.Longitude);
                                }
                            } else {
                                UpdataTrailFromHomeToFirstGoToWp(flightActionViewModel, flightActionViewModel.Latitude, flightActionViewModel.Longitude);
                            }

                            void UpdataTrailFromHomeToFirstGoToWp(FlightActionViewModel faVM, double lat, double lng)
                            {
                                var fPoints = trailFromHomeToFirstGoToWp?.Points;
                                fPoints?.Clear();
                                if (copterModel.AirPlaneExtStatus.IsOnGround) {
                                    var copterMarker = copterModel.CopterMapContext?.CopterMarker;
                                    if (copterMarker != null) {
                                        fPoints?.Add(new PointLatLng(copterMarker.Position.Lat, copterMarker.Position.Lng));
                                    } else {
                                        var copter = (copterModel.Copter as CopterImplSharedPart);
                                        if (copter != null) {
                                            fPoints?.Add(new PointLatLng(copter.HomeLocation.Lat, copter.HomeLocation.Lng));
                                        }
                                    }
                                } else {
                                    var copter = (copterModel.Copter as CopterImplSharedPart);
                                    if (copter != null) {
                                        fPoints?.Add(new PointLatLng(copter.HomeLocation.Lat, copter.HomeLocation.Lng));
                                    }
                                }

                                if (!faVM.MissionEx.IgnoreLatlng) {
                                    fPoints?.Add(new PointLatLng(lat, lng));
                                }
                            }
                        });
                return _StartFromHereCommand;
            }
        }
#endif

        public ICommand SelectedImportWayLineChangedCommand2
        {
            get
            {
                if (null == _SelectedImportWayLineChangedCommand2)
                    _SelectedImportWayLineChangedCommand2 = new RelayCommand<WayLine>(
                        (wayline) => { WriteWaylineToMemoryForFlightPlanToolControl(wayline); });
                return _SelectedImportWayLineChangedCommand2;
            }
        }

        public ICommand ReadWaypointsFromCopterCommand
        {
            get
            {
                if (_ReadWaypointsFromCopterCommand == null)
                    _ReadWaypointsFromCopterCommand = new RelayCommand(
                        () =>
                        {
                            ReadWaylineToMemoryForFlightPlanToolControl();
                        });
                return _ReadWaypointsFromCopterCommand;
            }
        }

        public ICommand StartWayLineCommand2
        {
            get
            {
                if (_StartWayLineCommand2 == null)
                    _StartWayLineCommand2 = new RelayCommand<UIElement>(
                        (e) =>
                        {
                            ((Button)e).SetTag(p => ((Button)p).IsEnabled = false);
                            var copterModel = SelectedCopterEty;
                            if (copterModel != null) {
                                StartWayline(copterModel, true);
                            }
                            Task.Run(() =>
                            {
                                Thread.Sleep(3000);
                                ((Button)e).GetTag((p1, p2) => { ((Button)p1).IsEnabled = (bool)p2; });
                            });
                        });
                return _StartWayLineCommand2;
            }
        }

        private void InitForFlightTrail()
        {
            MessengerInstance.Register<TryWritingWayLineFromSimpleActionMvvmMsg>(this, TryWritingWayLineFromSimpleAction);
            MessengerInstance.Register<ReadWayPointEventMsg>(this, OnReadWayPointEventMsg);
        }

        private void TimerInvokeForFlightTrail()
        {
        }

        private void HideSomeMarkerForReadyFlightPlan(CopterModel copterModel)
        {
            this.IsShowedGoMarker = false;
            this.IsShowedLineTargetMarker = false;
            if(copterModel != null) {
                var ctx = copterModel.CopterMapContext;
                if(ctx != null) {
                    var targetShape = ctx.TargetMarker?.Shape;
                    if (targetShape != null) {
                        targetShape.Visibility = Visibility.Hidden;
                    }
                    var trailShape = ctx.TrailFromHomeToFirstGoToWp?.Shape;
                    if (trailShape != null) {
                        trailShape.Visibility = Visibility.Hidden;
                    }
                }
            }
        }

        private void ReviseWayLine(CopterModel copterModel, WayLine wayline)
        {
            var items = wayline.SubItems;

            MissionEx actionItemPre = null;
            for (int index = 0; index < items.Count; index++) {
                actionItemPre = (index > 0) ? items[index - 1] as MissionEx : actionItemPre;
                var item = items[index];
                if (item is MissionEx actionItem) {
                    if (actionItem.ActionType == FlightActionType.circle || actionItem.ActionType == FlightActionType.reverse_circle) {
                        if (actionItemPre != null) {
                            actionItemPre.ActionType = FlightActionType.turn;
                            actionItem.ActionType = FlightActionType.reverse_circle;
                            var circleAngleMissionExCollection = new CircleAngleMissionExCollection(actionItemPre, actionItem, actionItem.Param3 >= 0) {
                                CopterModelBelongTo = copterModel
                            };
                            items[index] = circleAngleMissionExCollection;
                            items.Remove(actionItemPre);
                            index--;
                        }
                    }
                }
                item.CopterModelBelongTo = copterModel;
            }
        }

        /// <summary>
        /// copterModel不为空才会用到
        /// </summary>
        /// <returns></returns>
        private bool CheckIfAllSupportedWaypointForCopter(CopterModel copterModel, WayLine wayLine)
        {
            if (copterModel != null) {
                var copter = copterModel.Copter;
                if (copter != null && wayLine != null)
                {
                    if (copter.ApType == ApType.Industrial || copter.ApType == ApType.EH216S) {
                        foreach (var item in wayLine.SubItems) {
                            if (item.ActionType == FlightActionType.ReachSpecialAltitude ||
                                item.ActionType == FlightActionType.KeepingAltitude ||
                                item.ActionType == FlightActionType.VortexFly) {
                                RunOnUIThread(() => {
                                    PrireRaMessageBox.Show(GetResource("ReachAltAction"), GetResource("Title"), PrireraMessageBoxButton.OK, PrireraMessageBoxImage.Information);
                                }, true);
                                return false;
                            } else if (item.ActionType == FlightActionType.Land && item != wayLine.LastItem) {
                                RunOnUIThread(() => {
                                    PrireRaMessageBox.Show(GetResource("LandNotLastAction"), GetResource("Title"), PrireraMessageBoxButton.OK, PrireraMessageBoxImage.Information);
                                }, true);
                                return false;
                            }
                        }
                    } else if(copter.ApType == ApType.Driver){
                        foreach(var item in wayLine.SubItems) {
                            if(item.ActionType == FlightActionType.GoToSpecialHeading ||
                                item.ActionType == FlightActionType.Land ||
                                item.ActionType == FlightActionType.circle) {
                                RunOnUIThread(()=> {
                                    PrireRaMessageBox.Show(GetResource("SpecialHeadingAction"), GetResource("Title"), PrireraMessageBoxButton.OK, PrireraMessageBoxImage.Information);
                                }, true);
                                return false;
                            }
                            else if(item.ActionType == FlightActionType.KeepingAltitude && item != wayLine.LastItem) {
                                RunOnUIThread(()=> {
                                    PrireRaMessageBox.Show(GetResource("DriverLandNotLastAction"), GetResource("Title"), PrireraMessageBoxButton.OK, PrireraMessageBoxImage.Information);
                                }, true);
                                return false;
                            }
                        }
                    }
                    return true;
                }
            }
            return false;
        }

        private void OnReadWayPointEventMsg(ReadWayPointEventMsg e)
        {
           if(SelectedCopterEty != null) {
                ReadWaypointsFromCopterCommand.Execute(null);
            }
        }
        #endregion

        #region

        private void UIElement_OnMouseDoubleClick_TakePicButton()
        {
            this.IsShowingLeftWin = !this.IsShowingLeftWin;
        }

#if FLIGHTCONTROL_UNBUILT // uncalled; needs members that exist nowhere in the repo (README: parts under #if)
        private async void btnTakePicForRecord_Click()
        {
            await RecordHelper.CaptureFrameToLocalDisk("Manual");
        }
#endif
#if FLIGHTCONTROL_UNBUILT // uncalled; needs members that exist nowhere in the repo (README: parts under #if)
        private async void btnOpenGif_Click(FrameworkElement e)
        {
            if (RecordHelper.IsRecording)
                RecordHelper.StopRecordVideo();
            else await RecordHelper.StartRecordVideo();
        }
#endif

#if FLIGHTCONTROL_UNBUILT // uncalled; needs members that exist nowhere in the repo (README: parts under #if)
        private void ButtonOfTestLandGearOnceIntervelLand()
        {
            if (!IsTestingLandGear) {
                IsTestingLandGear = true;
                var copterModel = SelectedCopter as EHCopter2;
                LoopCountOfTestingLandGear = 0;
                _ctsForLoopLandGear = new CancellationTokenSource();
                if (LoopLandGearDelaySeconds <= 0) {
                    LoopLandGearDelaySeconds = 1;
                }
                var delayMillSec = (int)(LoopLandGearDelaySeconds * 1000);
                Task.Run(async () => {
                    while (!_ctsForLoopLandGear.IsCancellationRequested) {
                        PrireRaAssert.Validate(copterModel != null, "copterModel is null");
                        await copterModel.Copter.CopterFsActionTestLandGearAsync();
                        LoopCountOfTestingLandGear++;
                        await Task.Delay(delayMillSec);
                    }
                    IsTestingLandGear = false;
                });
            }
        }
#endif

        private void ButtonOfCancelLoopLandGear()
        {
            _ctsForLoopLandGear?.Cancel();
        }
        #endregion

#if FLIGHTCONTROL_UNBUILT // uncalled; needs members that exist nowhere in the repo (README: parts under #if)
        private async void CloseEmergency()
        {
            if (SelectedCopterEty != null) {
                var select = PrireRaMessageBox.Show(TryFindResource("DoClearEmergency").ToString(), 
                    TryFindResource("WarmTip").ToString(), PrireraMessageBoxButton.YesNo, PrireraMessageBoxImage.Warning);
                if (select == MessageBoxResult.Yes) {
                    await MapManager.Instance.CloseEmergencyAsync(SelectedCopterEty.Copter);
                }
            }
        }
#endif
        private void KeyBoardFocus_OnMouseDown(UIElement e)
        {
            LogHelper.MainLog.Debug("Focus:KeyBoardFocus");
            if (_transferFocusTextBox != null) {
                _transferFocusTextBox.Focus();
            }
        }

        private void ButtonOfWaylineList_MouseDown()
        {
            _isMouseDownOrTouchDown = true;
            _preUiOperationTime = DateTime.Now;
        }
        private void ButtonOfWaylineList_MouseMove()
        {
            if (_isMouseDownOrTouchDown) {
                _preUiOperationTime = DateTime.Now;
            }
        }
        private void ButtonOfWaylineList_MouseUp()
        {
            _isMouseDownOrTouchDown = false;
            _preUiOperationTime = DateTime.Now;
        }

        private void ButtonOfToggleEmergency_Click()
        {
            var copterModel = SelectedCopterEty;
            if (copterModel != null) {
                LogHelper.MainLog.Debug("currentCopter for toggle emergency:" + copterModel.Name + ", copterModel.AirPlaneExtStatus.IsOnGround:");
                var result = CheckIfInNoflyZoneAndShowAlertIfNecessary(copterModel.Copter);
                if (result == false) {
                    return;
                }
                copterModel.IsShowSlideToUnlockView = true;
            }
        }

        private async void openSitlSimulation(FrameworkElement e)
        {
         
        }

        private void ButtonOfCancelSlideToUnlock()
        {
            LogHelper.MainLog.Debug("Cancel slide to unlock");
            var copterModel = SelectedCopterEty;
            if (copterModel != null) {
                copterModel.IsShowSlideToUnlockView = false;
                copterModel.IsShowUnlockButton = true;
            }
        }
    }
}
