/*
 * Creates and tears down copter models for the flight-control view, and drives the modal dialogs
 * around them: connecting, examining, setting a simulated start position, applying for control
 * rights and reconnecting. InitCopterMap adds the GO marker and the target polyline to the map.
 * Their visibility and style are bound one-way to IsShowedGoMarker, IsShowedLineTargetMarker and
 * IsGoMarkerSimple, so setting those properties shows or hides the shapes, and DisposeCopterMap
 * removes them again. A periodic tick (TimerInvokeForCopterMap) acts only when exactly one copter
 * is selected. It auto-hides the GO marker, recentres the map after 12 idle seconds, speaks voice
 * reports and refreshes the battery progress parameters. Collection changes, login events and
 * messenger messages start or dispose models as copters join or leave the collection.
 */
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Converters;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Managers;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.Views;
using GMap.NET;
using GMap.NET.WindowsPresentation;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using MissionPlanner.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using WPFMedia = System.Windows.Media;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    /// <summary>
    /// 飞行控制
    /// </summary>
    public partial class FlightControlViewModel2 : MapAndCopterRefViewModelBase2
    {
        /// <summary>
        /// 新增GO折线
        /// </summary>
        private GMapRoute _lineTargetMarker;

        /// <summary>
        /// go marker
        /// </summary>
        private GMapMarker _goMarker;

        /// <summary>
        /// When the GO marker was last shown. The timer hides the marker once more than 8 seconds
        /// have passed since then, unless the guided altitude is being edited; while unset it is
        /// DateTime.MinValue, so the first eligible tick hides it.
        /// </summary>
        private DateTime _goMarkerShowedTime;

        /// <summary>
        /// 记录最近一次UI操作时间
        /// </summary>
        private DateTime _preUiOperationTime = new DateTime(1970, 1, 1);

        /// <summary>
        /// Backing field for SelectedWayLine.
        /// </summary>
        PrireRa.IndustryToolDesktop.Models.WayLine _SelectedWayLine;
        /// <summary>
        /// 选择的航线
        /// </summary>
        public override WayLine SelectedWayLine
        {
            get { return _SelectedWayLine; }
            // MvvmLight Set raises PropertyChanged only when the new value differs from the stored
            // one.
            set { Set(nameof(SelectedWayLine), ref _SelectedWayLine, value); }
        }

        /// <summary>
        /// Fills in the copter container already held by the connection view model rather than
        /// building a new object, then returns that same instance. Connection details become its
        /// ConnectParam and Name, and the firmware adaptation, a new mission queue, the requested
        /// copter ID and the PTZ slider auto-centre flags from software settings are copied in.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private CopterModel CreateCopterModel(ConnectionViewModel2 viewModel)
        {
            var connectWay = viewModel.SelectedConnectWay;
            var container = viewModel.SelectedCopter;
            // Only EHCopter containers derive their name from the connection; any other copter
            // gets the localized string for the "fightcontrol_copter_simulate" key.
            if (container.Copter is PrireRa.Copters.EHCopter)
            {
                switch (viewModel.SelectedConnectWay.Type)
                {
                    // A serial connection uses the selected port name as the parameter.
                    case ConnectTypeSelections.COM:
                        container.ConnectParam = viewModel.SelectedConnectWay.Name;
                        break;
                    case ConnectTypeSelections.UDP:
                    case ConnectTypeSelections.TCP:
                        container.ConnectParam = string.Format("{0}:{1}", connectWay.Ip, connectWay.Port);
                        break;
                    default:
                        // Other connection types leave ConnectParam as it was, and Name is then
                        // copied from that existing value.
                        break;
                }
                container.Name = container.ConnectParam;
            }
            else
            {
                container.Name = App.LangMgr.GetResource("fightcontrol_copter_simulate");
            }
            // IsPX4 selects PX4 adaptation; everything else is treated as PRIRERA.
            container.Adaptation = viewModel.IsPX4 ? AdaptationType.PX4 : AdaptationType.PRIRERA;
            // Each call replaces the container's mission queue with an empty one, dropping any
            // queued missions.
            container.MissionQueueManager = new MissionQueueManager();
            //exam work
            container.RequestCopterID = viewModel.RequestCopterID;
            //ptz set
            var svm = SimpleIoc.Default.GetInstance<SoftwareSettingViewModel>();
            // The settings store these switches as strings, and only the exact value "Y" enables
            // auto-centring of the yaw and pitch sliders.
            container.ImageViewModel.IsPTZYawSliderAutoResetToMiddle = svm.EnabledPTZYawAutoMiddle == "Y";
            container.ImageViewModel.IsPTZPitchSliderAutoResetToMiddle = svm.EnabledPTZPitchAutoMiddle == "Y";
            return container;
        }

        /// <summary>
        /// 改变Home Marker可见性
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ChangeHomeVisible(CopterModel copterModel, bool bShow)
        {
            // Each link of the chain (model, map context, home marker) may be null, and any null
            // quietly skips the change.
            if (copterModel != null)
            {
                CopterMapContext cmtx = copterModel.CopterMapContext;
                if (cmtx != null)
                {
                    var homeMarker = cmtx.HomeMarker;
                    if (homeMarker != null)
                    {
                        // Hidden, not Collapsed, is used, so the shape keeps its layout slot while
                        // invisible.
                        homeMarker.Shape.Visibility = bShow ? Visibility.Visible : Visibility.Hidden;
                    }
                }
            }
        }

        /// <summary>
        /// Runs on the UI thread after a model is added to the collection. It starts both report
        /// uploaders, gives the first voice report, enables DGPS data reception and takes the next
        /// theme colour.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitCopterModel(CopterModel copterModel)
        {
            copterModel.UCloudReportUploader.BeginProcess();
            copterModel.PrireRaServerReportUploader.BeginProcess();
            if (copterModel != null)
            {
                VoiceHelper.VoiceNormalReport(copterModel, true);
            }
            copterModel.IsEnabledReceivedDGPSData = true;
            //分配颜色
            var ccs = SimpleIoc.Default.GetInstance<CopterThemeColorSource>();
            // If the colour source is not registered, the copter colour is set to null.
            copterModel.CopterColor = ccs?.GetNext();
        }

        /// <summary>
        /// Empties the mission queue of each given model, removes it from the collection and stops
        /// its DGPS reception. The loop runs inside RunOnUIThread because the collection is bound
        /// to the UI.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private async Task RemoveFromCollection(IEnumerable<CopterModel> listToRemove)
        {
            await Task.Run(() =>
            {
                RunOnUIThread(() =>
                {
                    foreach (var copterModel in listToRemove)
                    {
                        //clear mission
                        copterModel.MissionQueueManager?.AllMissions?.Clear();
                        //remove
                        var i = CollectionViewModel.Collection.IndexOf(copterModel);
                        // A model missing from the collection (index -1) is skipped for removal
                        // but still has its missions cleared and DGPS disabled.
                        if (i >= 0)
                        {
                            CollectionViewModel.Collection.RemoveAt(i);
                        }
                        copterModel.IsEnabledReceivedDGPSData = false;
                    }
                });
            });
        }

        /// <summary>
        /// 显示添加飞机界面
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="viewModel"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool? ShowWinToConnectNewCopter(Window owner, out ConnectionViewModel2 viewModel
            , bool isOnlyWifiOr4GToConnect = false, bool isOnlyConnectForPTZ = false)
        {
            // Shows the connection dialog modally. The view model comes from SimpleIoc, which by
            // default hands back the same instance on each call, so both restriction flags are set
            // every time to overwrite earlier values.
            var win = new WinCommon4Ex
            {
                Content = new ConnectionView4(),
                Owner = owner,
                SizeToContent = SizeToContent.WidthAndHeight,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
            };
            viewModel = SimpleIoc.Default.GetInstance<ConnectionViewModel2>();
            viewModel.IsOnlyWifiOr4GWayToConnect = isOnlyWifiOr4GToConnect;
            viewModel.IsOnlyConnectForPTZ = isOnlyConnectForPTZ;
            win.DataContext = viewModel;
            win.ShowDialog();
            // Detaching the DataContext after the dialog closes releases the window's bindings on
            // the shared view model.
            win.DataContext = null;
            // The result is the view model's connection state, not the window's DialogResult, so
            // closing the window without connecting yields false or null.
            return viewModel.IsConnected;
        }


        /// <summary>
        /// 显示WinCopterExamine，供设置
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool? ShowWinToWaitExaminingCopter(CopterModel copterModel, Window owner, bool isOnlyCheckingFirmwareVersion = false)
        {
            // Stays null when the examine view model cannot be resolved, so callers can tell "no
            // dialog" from a dialog that returned false.
            bool? result = null;
            var vm = SimpleIoc.Default.GetInstance<CopterExamineViewModel>();
            if (vm != null)
            {
                // The shared examine view model is pointed at this copter before the window opens,
                // so the examination runs against it.
                vm.SelectedCopterEty = copterModel;
                //只检查固件版本
                vm.IsOnlyCheckFirmwareVersion = isOnlyCheckingFirmwareVersion;
                WinCopterExamine win = new WinCopterExamine();
                win.Owner = owner;
                win.DataContext = vm;
                win.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                // Returns the examine window's DialogResult, which is null if the window closes
                // without setting it.
                result = win.ShowDialog();
                win.DataContext = null;
            }
            return result;
        }

        /// <summary>
        /// 显示设置初始位置的窗口
        /// </summary>
        /// <param name="copter"></param>
        /// <param name="owner"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowWinToSetFakeCopterPosition(FakeCopter2 copter, Window owner)
        {
            // A null copter shows nothing.
            if (copter != null)
            {
                var vm = SimpleIoc.Default.GetInstance<SetFakeCopterStartPositionViewModel>();
                vm.SelectedCopter = copter;
                // A plain fixed-size 900x480 window hosts the start-position view, with the shared
                // view model as its DataContext.
                Window win = new Window
                {
                    Width = 900d,
                    Height = 480d,
                    Owner = owner,
                    DataContext = vm,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    Content = new SetFakeCopterStartPositionView(),
                    Title = App.LangMgr.GetResource("fightcontrol_set_copter_position"),
                };

                win.ShowDialog();
                win.DataContext = null;
            }
        }

        /// <summary>
        /// 显示关键操作授权弹窗
        /// </summary>
        /// <param name="copterModel"></param>
        /// <param name="lgnMgr"></param>
        /// <param name="parent"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ShowViewToApplyControlRight(CopterModel copterModel, LoginManager lgnMgr, Window parent)
        {
            // The operation level comes from the login manager for the model's RequestCopterID. If
            // none is found, an information box is shown and the method returns false without
            // opening the dialog.
            if (lgnMgr.GetOperationLevel(copterModel.RequestCopterID, out var opLevel))
            {
                bool bAppliedControl = false;
                WinCommon4 win = new WinCommon4()
                {
                    Content = new ApplyControlRightTipView(),
                    Owner = parent,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    SizeToContent = SizeToContent.WidthAndHeight,
                };
                Task<bool> applying = null;
                // The control request starts only once the window has loaded, so the dialog is on
                // screen while the asynchronous request runs.
                RoutedEventHandler onLoaded = (s, e) =>
                {
                    applying = PRIRERADispatcherServerHelper.ApplyControlAsync(copterModel, opLevel);
                };
                EventHandler onClosed = (o, e) =>
                {
                    // Control counts as granted only if, at close time, the request task has
                    // already finished successfully and returned true. A task still running,
                    // faulted or cancelled counts as refused.
                    bAppliedControl = applying != null && applying.Status == TaskStatus.RanToCompletion && applying.Result;
                    if (bAppliedControl == false)
                    {
                        // When not granted, the copter's control is given up without awaiting the
                        // outcome.
                        PRIRERADispatcherServerHelper.GiveUpControlAsync(copterModel);
                    }
                    else if (copterModel != null)
                    {
                        // On success the granted operation level is stored on the model and
                        // announced by voice.
                        copterModel.ControlledLevel = opLevel;
                        VoiceHelper.VoiceAppliedControlRight(copterModel);
                    }
                };
                win.Loaded += onLoaded;
                win.Closed += onClosed;
                win.ShowDialog();
                // Handlers are detached after the modal loop so the closures holding the model do
                // not stay attached to the window.
                win.Loaded -= onLoaded;
                win.Closed -= onClosed;
                // The return value is the window's own DialogResult, read separately from
                // bAppliedControl; a null DialogResult returns false.
                return true == win.DialogResult;
            }
            else
            {
                PrireRaMessageBox.Show(App.LangMgr.GetResource("be_sure_to_check_copter"), "", PrireraMessageBoxButton.Close, PrireraMessageBoxImage.Information, null, "", "", "");
            }
            return false;
        }

        /// <summary>
        /// 显示待重新连接的飞机
        /// </summary>
        /// <param name="copterList"></param>
        /// <param name="owner"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool? ShowWinToReconnectCopters(List<CopterModel> copterList, Window owner)
        {
            // Stays null when the reconnect view model cannot be resolved.
            bool? result = null;

            var viewModel = SimpleIoc.Default.GetInstance<CoptersAutoReconnectViewModel>();
            if (viewModel != null)
            {
                // The copters to reconnect are handed over through the shared reconnect view model
                // before the window opens.
                viewModel.CopterList = copterList;
                WinCommon4 win = new WinCommon4()
                {
                    Owner = owner,
                    SizeToContent = SizeToContent.WidthAndHeight,
                    Content = new CoptersAutoReconnectView(),
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                };
                // Returns the reconnect window's DialogResult, which is null if the window closes
                // without setting it.
                result = win.ShowDialog();
            }

            return result;
        }

        /// <summary>
        /// Static flag shared by every instance of this view model: anyone can set it, but only
        /// this class and derived classes can read it.
        /// </summary>
        public static bool IsAllowedGuided { [MethodImpl(MethodImplOptions.NoInlining)] protected get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// Backing field for IsShowedGoMarker.
        /// </summary>
        bool _IsShowedGoMarker;

        /// <summary>
        /// 是否显示GO标记
        /// </summary>
        public bool IsShowedGoMarker
        {
            get { return _IsShowedGoMarker; }
            // The GO marker's Visibility is bound to this property through a boolean-to-visibility
            // converter, so setting it shows or hides the marker.
            set { Set(nameof(IsShowedGoMarker), ref _IsShowedGoMarker, value); }
        }

        bool _IsShowedLineTargetMarker;

        /// <summary>
        /// 是否显示折线
        /// </summary>
        public bool IsShowedLineTargetMarker
        {
            get { return _IsShowedLineTargetMarker; }
            // Bound the same way to the target polyline's Visibility.
            set { Set(nameof(IsShowedLineTargetMarker), ref _IsShowedLineTargetMarker, value); }
        }

        /// <summary>
        ///  GO设置是否简洁模式
        /// </summary>
        bool _IsGoMarkerSimple;
        /// <summary>
        /// Bound one-way to MarkOfGo.IsShowedSimpleStyleProperty on the GO marker shape.
        /// </summary>
        public bool IsGoMarkerSimple
        {
            get { return _IsGoMarkerSimple; }
            set { Set(nameof(IsGoMarkerSimple), ref _IsGoMarkerSimple, value); }
        }

        /// <summary>
        /// While true, the timer skips the 8-second auto-hide of the GO marker.
        /// </summary>
        bool _isStartedModifyedGuidedAlt;

        /// <summary>
        /// Lazily created backing field for LocateDroneCommand.
        /// </summary>
        ICommand _LocateDroneCommand;

        bool _IsShowedParamSettingAndLoadDeviceCombineView;

        /// <summary>
        /// 视图上是否正显示参数设置与负载设备组合视图
        /// </summary>
        public bool IsShowedParamSettingAndLoadDeviceCombineView
        {
            get { return _IsShowedParamSettingAndLoadDeviceCombineView; }
            set { Set(nameof(IsShowedParamSettingAndLoadDeviceCombineView), ref _IsShowedParamSettingAndLoadDeviceCombineView, value); }
        }

        public ICommand LocateDroneCommand
        {
            get
            {
                // The command is created on first access and reused afterwards. Its checks run in
                // order: exactly one copter selected, a connected copter implementation, then a
                // valid position. Each failed check shows its own message and stops; only when all
                // pass is the map centred on the copter marker.
                return _LocateDroneCommand ?? (_LocateDroneCommand = new RelayCommand(() =>
                {
                    if (IsSelectedSingleCopter(out var copterModel))
                    {
                        if (!(copterModel.Copter is CopterImplSharedPart copter))
                        {
                            PrireRaMessageBox.Show(App.LangMgr.GetResource("LDSM_CONNECT_DEVICE_FIRST"));
                            return;
                        }

                        if (!copter.IsPosValid)
                        {
                            PrireRaMessageBox.Show(App.LangMgr.GetResource("LDSM_GPS_INVALID"));
                            return;
                        }

                        MapView.Position = copterModel.CopterMapContext.CopterMarker.Position;
                        PrireRaMessageBox.Show(App.LangMgr.GetResource("LDSM_EN_GPS_LOCATE_TIP"));
                    }
                    else
                    {
                        PrireRaMessageBox.Show(App.LangMgr.GetResource("ONLY_ONE_COPTER"));
                    }
                }, false));
            }
        }

        /// <summary>
        /// 初始化地图界面
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitCopterMap()
        {
            // Subscribes to the window-deactivated and hide-GO messages before the map markers are
            // built.
            MessengerInstance.Register<MainWindowDeactivedMvvmMsg>(this, OnMainWindowDeactived);
            MessengerInstance.Register<DesireToHideGOMarkerMvvmMsg>(this, OnDesireToHideGOMarker);

            // The polyline starts with empty endpoints, width 2, and stays invisible until
            // IsShowedLineTargetMarker turns true.
            _lineTargetMarker = MarkUpdateHelper.CreateGmapRoute(MapView, PointLatLng.Empty, PointLatLng.Empty, LINE_BRUSH, 2);
            var binding = new Binding(nameof(IsShowedLineTargetMarker))
            {
                Source = this,
                Mode = BindingMode.OneWay,
                Converter = new BooleanToVisibilityConverter2(),
            };
            (_lineTargetMarker.Shape as FrameworkElement).SetBinding(UIElement.VisibilityProperty, binding);
            Markers.Add(_lineTargetMarker);

            var goMarkerShape = new MarkOfGo();
            // A mouse press and a touch release both go to the confirm handler, so a single click
            // or tap confirms the GO point.
            goMarkerShape.PreviewMouseLeftButtonDown += OnGoMarkerConfirmClicked;
            goMarkerShape.PreviewMouseLeftButtonUp += MarkerGo_PreviewMouseLeftButtonUp;
            goMarkerShape.PreviewTouchUp += OnGoMarkerConfirmClicked;
            goMarkerShape.PreviewTouchDown += MarkerGo_PreviewTouchDown;
            goMarkerShape.SliderOfAltStartedChanged += MarkerGo_SliderOfAltStartedChanged;
            goMarkerShape.SliderOfAltEndedChanged += MarkerGo_SliderOfAltEndedChanged;

            var gobinding = new Binding(nameof(IsGoMarkerSimple))
            {
                Source = this,
                Mode = BindingMode.OneWay,
            };
            // Switches the GO shape between its simple and full styles whenever IsGoMarkerSimple
            // changes.
            goMarkerShape.SetBinding(MarkOfGo.IsShowedSimpleStyleProperty, gobinding);

            _goMarker = MarkUpdateHelper.CreateGmapMarker(PointLatLng.Empty, MarkerType.UserDefine, goMarkerShape);
            // The largest ZIndex keeps the GO marker above every other map marker.
            _goMarker.ZIndex = int.MaxValue;
            var gobinding2 = new Binding(nameof(IsShowedGoMarker))
            {
                Source = this,
                Mode = BindingMode.OneWay,
                Converter = new BooleanToVisibilityConverter2(),
            };
            (_goMarker.Shape as FrameworkElement).SetBinding(UIElement.VisibilityProperty, gobinding2);
            Markers.Add(_goMarker);
            // The path is the string "FlightControlViewModel2", resolved as a property of this
            // view model, and the result becomes the shape's DataContext.
            var dataContextBinding = new Binding(nameof(FlightControlViewModel2))
            {
                Source = this,
                Mode = BindingMode.OneWay
            };
            goMarkerShape.SetBinding(FrameworkElement.DataContextProperty, dataContextBinding);
        }

        /// <summary>
        /// 释放资产
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DisposeCopterMap()
        {
            // Reverses InitCopterMap: all six GO-shape handlers are detached and both markers are
            // removed from the map.
            if (this.Markers != null)
            {
                var goMarker = _goMarker;
                if (goMarker != null)
                {
                    if (goMarker.Shape is MarkOfGo goMarkerShape)
                    {
                        goMarkerShape.PreviewMouseLeftButtonDown -= OnGoMarkerConfirmClicked;
                        goMarkerShape.PreviewTouchUp -= OnGoMarkerConfirmClicked;
                        goMarkerShape.PreviewTouchDown -= MarkerGo_PreviewTouchDown;
                        goMarkerShape.PreviewMouseLeftButtonUp -= MarkerGo_PreviewMouseLeftButtonUp;
                        goMarkerShape.SliderOfAltStartedChanged -= MarkerGo_SliderOfAltStartedChanged;
                        goMarkerShape.SliderOfAltEndedChanged -= MarkerGo_SliderOfAltEndedChanged;
                        // The GO marker is removed only when its shape is a MarkOfGo; any other
                        // shape leaves it on the map.
                        this.Markers.Remove(goMarker);
                    }
                }

                var lineTargetMarker = _lineTargetMarker;
                if (lineTargetMarker != null)
                {
                    this.Markers.Remove(lineTargetMarker);
                }
            }
        }

        /// <summary>
        /// 地图初始化完成
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void MapViewLoaded()
        {
            //瞬间定位人
            if (ReadDefaultMapPositionFromConfig("NoConnected") == false)
            {
                // When no stored default map position is found under the "NoConnected" key, the
                // map is centred on the user's own location instead.
                LocatePeopleCommand.Execute(null);
            }
            // The base loading logic runs after that positioning choice.
            base.MapViewLoaded();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnMainWindowDeactived(object e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateIntelliBatteryParams(CopterModel copterModel)
        {
            // GO飞控的智能电池参数表计算
            if (copterModel != null && copterModel.Copter != null)
            {
                // Builds the smart-battery progress values and the remaining flight range from the
                // live battery state.
                var copter = copterModel.Copter;
                // 返航电池百分比
                float currentPercent = copter.PowerBattery.BatteryPer / 100.0f;
                // Return share = current share × (ReturnTime − 20) / CanFlyTime, and 0 when
                // CanFlyTime is not positive. E.g. BatteryPer 80, ReturnTime 320 and CanFlyTime
                // 1200 give 0.8 × 300 / 1200 = 0.2.
                float returnPercent = copter.CanFlyTime <= 0 ? 0f : (currentPercent * (copter.ReturnTime - 20.0f)) / copter.CanFlyTime;
                // Values at or below 0.15 are raised to 0.15, so the return threshold never drops
                // under 15%.
                returnPercent = returnPercent <= 0.15f ? 0.15f : returnPercent;
                // 着陆电池百分比
                float landPercent = 0.05f;
                // The progress values are stored as 1 minus each share. The example gives
                // CurrentPercent 0.2, ReturnPercent 0.8 and LandPercent 0.95.
                copterModel.IntelliProgressParam.CurrentPercent = (1.0f - currentPercent);
                copterModel.IntelliProgressParam.ReturnPercent = (1.0f - returnPercent);
                copterModel.IntelliProgressParam.LandPercent = (1.0f - landPercent);

                if (copterModel.FSParamsCache is NewFCDroneCommonParams ncmp)
                {
                    // Range = WPNAV_SPEED / 100 × CanFlyTime × 0.8. E.g. 500 and 1200 give 5 ×
                    // 1200 × 0.8 = 4800; a negative result is stored as 0.
                    var cfs = (ncmp.WPNAV_SPEED.Value / 100.0 * copter.CanFlyTime) * 0.8;
                    copterModel.LastCanFlyStretch = cfs < 0 ? 0d : cfs;
                }
            }
        }

        /// <summary>
        /// 判断win飞行器monitor的go参数
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsAllowedGuidedState(out CopterModel copterModel, out CopterImplSharedPart copter)
        {
            // Guided (GO) flight needs exactly one selected copter with a shared implementation.
            // ApType.Tree is always allowed; any other copter must be unlocked and not in LAND,
            // Record, Home, CIRCLE or PrecLand mode.
            if (IsSelectedSingleCopter(out copterModel))
            {
                if (copterModel.Copter is CopterImplSharedPart ccisp)
                {
                    copter = ccisp;
                    if (copter.ApType == ApType.Tree)
                    {
                        return true;
                    }
                    return copter.IsUnlocked &&
                        copter.Mode != FlightMode.LAND &&
                        copter.Mode != FlightMode.Record &&
                        copter.Mode != FlightMode.Home &&
                        copter.Mode != FlightMode.CIRCLE &&
                        copter.Mode != FlightMode.PrecLand;
                }
            }
            // When the selected model is not a shared-part copter, copterModel stays set while
            // copter is null and the result is false.
            copter = null;
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TimerInvokeForCopterMap()
        {
            // Each tick works only when exactly one copter is selected and it is a shared-part
            // copter.
            if (IsSelectedSingleCopter(out var copterModel))
            {
                if (copterModel.Copter is CopterImplSharedPart copter)
                {
                    #region GO绿线

                    if (!_isStartedModifyedGuidedAlt)
                    {
                        // After 8 seconds without an altitude edit, the GO marker is hidden and an
                        // unset-GO message is sent for the selected copter. This repeats on every
                        // tick while the condition holds.
                        if ((DateTime.Now - _goMarkerShowedTime).TotalSeconds > 8)
                        {
                            this.IsShowedGoMarker = false;
                            MessengerInstance.Send<UnSetGoPointMvvmMsg>(new UnSetGoPointMvvmMsg(SelectedCopterEty, false));
                        }
                    }

                    #endregion GO绿线

                    #region Center On Us

                    // After 12 seconds without a recorded UI operation, the map recentres on the
                    // copter every tick. _preUiOperationTime starts at 1970, so centring is active
                    // from the first tick.
                    if (DateTime.Now - _preUiOperationTime > TimeSpan.FromSeconds(12))
                    {
                        var uav = copterModel.CopterMapContext.CopterMarker;
                        if (uav != null && copter.IsAbsolutelyConnected)
                        {
                            try
                            {
                                // An InvalidOperationException from moving the map is swallowed,
                                // and the map stays where it was for this tick.
                                MapView.Position = uav.Position;
                            }
                            catch (InvalidOperationException)
                            {
                            }
                        }
                    }

                    #endregion Center On Us

                    if (copter.IsConnected)
                    {
                        // A link that is connected but not fully connected triggers the
                        // disconnection voice prompt.
                        if (copter.IsAbsolutelyConnected == false)
                        {
                            VoiceHelper.VoiceDisconnected(copterModel);
                        }
                        if (copter.IsAbsolutelyConnected)
                        {
                            if (copterModel != null)
                            {
                                // Only a fully connected copter gets the failsafe and normal voice
                                // reports and a battery parameter refresh.
                                VoiceHelper.VoiceFailSafeErrorIfNeeded(copterModel);
                            }
                            VoiceHelper.VoiceNormalReport(copterModel, false);
                            UpdateIntelliBatteryParams(copterModel);
                        }

                        //更新GO绿线高度
                        if (copterModel.IsAutoSyncAltitudeForGuided && this.IsShowedGoMarker == false)
                        {
                            // The guided altitude follows the live altitude only while the GO
                            // marker is hidden, so a target altitude chosen on a visible marker is
                            // not overwritten.
                            copterModel.AltitudeForGuided = copter.Altitude;
                        }
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsSelectedSingleCopter(out CopterModel copterModel)
        {
            // The selected model is passed out even when the method returns false because several
            // copters, or none, are selected.
            copterModel = SelectedCopterEty;
            return SelectedCopterEties != null && SelectedCopterEties.Count == 1 && copterModel != null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Collection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only the first item of an add or remove notification is handled; other actions such
            // as Replace or Reset are ignored.
            if (e.Action == NotifyCollectionChangedAction.Add && e.NewItems.Count >= 1)
            {
                var copterModel = e.NewItems[0] as CopterModel;
                if (copterModel != null)
                {
                    RunOnUIThread(() =>
                    {
                        InitCopterModel(copterModel);
                    }, false);
                }
            }
            if (e.Action == NotifyCollectionChangedAction.Remove && e.OldItems.Count >= 1)
            {
                var copterModel = e.OldItems[0] as CopterModel;
                if (copterModel != null)
                {
                    RunOnUIThread(() =>
                    {
                        // Disposal is waited on synchronously inside the UI-thread callback.
                        DisposeCopterModel(copterModel, false).Wait();
                    }, false);
                }
            }
        }

        /// <summary>
        /// 登录时批量增加飞机到列表中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoginManager_CopterAdded(object sender, CopterAddedOrRemovedEventArgs e)
        {
            try
            {
                if (e.Items != null)
                {
                    // The loop sits inside the try, so an exception logs the error and skips the
                    // items after the failing one.
                    foreach (var copterModel in e.Items)
                    {
                        copterModel.IsEnabledReceivedDGPSData = true;
                        CollectionViewModel.Collection.Add(copterModel);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.MainLog.Error(ex);

            }
        }

        /// <summary>
        /// 其他MVVM通知是否存在选中的飞机
        /// </summary>
        /// <param name="msg"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnDesireToGetSelectedCopter(DesireToGetSelectedCopterMvvmMsg msg)
        {
            LogHelper.MainLog.Debug("OnDesireToGetSelectedCopter");
            // The answer is written back into the message object: the selected copter when exactly
            // one is selected, otherwise null.
            msg.SelectedCopter = SelectedCopterEties != null && SelectedCopterEties.Count == 1 ? SelectedCopterEty.Copter : null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnStartToPlaybackCopter(StartToPlaybackCopterMvvmMsg msg)
        {
            // A playback copter is added to the collection and then made the current selection.
            CollectionViewModel.Collection.Add(msg.CopterModel);
            SelectedCopterEty = msg.CopterModel;
        }

        /// <summary>
        /// 停止飞控回放状态
        /// </summary>
        /// <param name="msg"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private async void OnStopToPlaybackCopter(StopToPlayBackCopterMvvmMsg msg)
        {
            // The model is fully disposed before it is removed from the collection.
            await DisposeCopterModel(msg.CopterModel, false);
            CollectionViewModel.Collection.Remove(msg.CopterModel);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private async void OnWifiReconnectedIn5Seconds(WifiReconnectedIn5SecondsMvvmMsg msg)
        {
            //睡眠两秒钟，网络会波动下
            await Task.Run(() => Thread.Sleep(2000));
            // Runs after a 2-second pause that lets the network settle. Nothing happens unless the
            // original login result and its item list exist.
            if (msg.OriginallyLoginResult != null)
            {
                if (msg.OriginallyLoginResult.Items != null)
                {
                    // A new reconnect manager is created for each message, backed by the shared
                    // LoginManager.
                    var crm = new CopterReconnectManager(GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<LoginManager>());
                    //播报语音提示websocket重连回来
                    VoiceHelper.VoiceConnectionIsReinstated();
                    foreach (var copterModel in msg.OriginallyLoginResult.Items)
                    {
                        // Copters reconnect one after another, each awaited with a 5000 argument
                        // before the next one starts.
                        await crm.Start(copterModel, 5000);
                    }
                }
            }
        }
    }
}
