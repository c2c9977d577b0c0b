/*
 * Wires the flight-control screen's copter list. Lazily created relay commands cover list,
 * connection and settings actions. Land, return-to-launch and hover go either to every selected
 * copter or, after a full-screen slide-to-confirm dialog, to the single selected one. Changing
 * SelectedCopterEty swaps the cached parameter set, loads the new copter's simple-action UI and
 * unloads the old one, and lifts the new copter's marker in the z-order. InitCopterListManage
 * creates the collection view model and hooks events and messenger registrations, so it must run
 * before those members are used; DisposeCopterListManage unhooks the events. Marker helpers add,
 * remove, show or hide a copter's own markers and its way-line markers, following its connection
 * state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using PrireRa.IndustryToolDesktop.Actions;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Managers;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.Views;
using PrireRa.Copters;
using PrireRa.Geography;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using GMap.NET;
using GMap.NET.WindowsPresentation;
using Path = System.Windows.Shapes.Path;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    public partial class FlightControlViewModel2 : MapAndCopterRefViewModelBase2
    {
        public ICommand CloseLandGearCommand
        {
            get
            {
                // Each command is built on its first read and cached in its backing field, so
                // every later read and every binding gets the same instance.
                return _CloseLandGearCommand ?? (_CloseLandGearCommand = new RelayCommand(() =>
                {
                }));

            }
        }

        public ICommand QLoiterCommand
        {
            get
            {
                return _QLoiterCommand ?? (_QLoiterCommand = new RelayCommand(() =>
                {
                }));

            }
        }

        public ICommand RebootFCSCommand
        {
            get
            {
                return _RebootFCSCommand ?? (_RebootFCSCommand = new RelayCommand(() =>
                {

                }));

            }
        }

        public ICommand ClickRepairableWarningInfoCommand
        {
            get
            {
                return _ClickRepairableWarningInfoCommand ?? (_ClickRepairableWarningInfoCommand = new RelayCommand<FrameworkElement>((bt) =>
                {

                }));

            }
        }
        /// <summary>
        /// 设置为降落
        /// </summary>
        /// <returns>指定命令是否执行成功</returns>
        protected override async Task Land()
        {
            CopterModel copter;
            // Two or more entries in the multi-select list take the batch path; a null list or a
            // single entry falls back to SelectedCopterEty and the slide dialog.
            if (this._SelectedCopterEties != null && this._SelectedCopterEties.Count >= 2)
            {
                var copters = this._SelectedCopterEties.Cast<CopterModel>().ToList();
                // MessageBoxForManyCopter is given the selected copters and a callback that calls
                // Land on each copter it passes in; its return value is assigned to copter.
                copter = MessageBoxForManyCopter(copters, (items) =>
                {
                    foreach (var VARIABLE in items)
                    {
                        VARIABLE.Land();
                    }
                });
            }
            else
            {
                copter = SelectedCopterEty;

                // The single copter lands only when the dialog returns true; false, null, or an
                // exception while showing it (which ShowWinToExecuteWithSlider turns into false)
                // skip the command.
                bool? isWinConfirmed1 = this.ShowWinToExecuteWithSlider(copter, null);
                if (isWinConfirmed1 == true)
                {
                    await copter.Land();
                }
            }
        }

        /// <summary>
        /// 设置为返航
        /// </summary>
        /// <returns>指定命令是否执行成功</returns>
        protected override async Task ReturnToLaunch()
        {
            CopterModel copter;
            // Same batch-or-confirm split as Land, with ReturnToLaunch called on each copter or on
            // the confirmed single copter.
            if (this._SelectedCopterEties != null && this._SelectedCopterEties.Count >= 2)
            {
                var copters = this._SelectedCopterEties.Cast<CopterModel>().ToList();
                copter = MessageBoxForManyCopter(copters, (items) =>
                {
                    foreach (var VARIABLE in items)
                    {
                        VARIABLE.ReturnToLaunch();
                    }
                });
            }
            else
            {
                copter = SelectedCopterEty;
                bool? isWinConfirmed1 = this.ShowWinToExecuteWithSlider(copter, null);
                if (isWinConfirmed1 == true)
                {
                    await copter.ReturnToLaunch();
                }
            }
        }

        protected override async Task Hover()
        {
            CopterModel copter;
            // Same batch-or-confirm flow as Land and ReturnToLaunch, here calling Hover; the
            // dialog owner is left at its null default.
            if (this._SelectedCopterEties != null && this._SelectedCopterEties.Count >= 2)
            {
                var copters = this._SelectedCopterEties.Cast<CopterModel>().ToList();
                copter = MessageBoxForManyCopter(copters, (items) => { foreach (var VARIABLE in items)
                    {
                        VARIABLE.Hover();
                    }
                });
            }
            else
            {
                copter = this.SelectedCopterEty;
                if (ShowWinToExecuteWithSlider(copter) == true)
                    await copter.Hover();
            }
        }

        /// <summary>
        /// Shows SlideToExecuteView in a borderless, transparent, maximized modal window for the
        /// given copter and returns ShowDialog's result; callers act only on true.
        /// </summary>
        bool? ShowWinToExecuteWithSlider(CopterModel copterModel, Window owner = null)
        {
            UserControl slideToExecuteView = new SlideToExecuteView();
            var slideToExecuteViewModel = slideToExecuteView.DataContext as SlideToExecuteViewModel;
            // The view supplies its own view model through DataContext; if that is not a
            // SlideToExecuteViewModel, the dialog still opens but no copter is passed to it.
            if (slideToExecuteViewModel != null)
            {
                slideToExecuteViewModel.SelectedCopterEty = copterModel;
            }
            Window window = new Window
            {
                Content = slideToExecuteView,
                Owner = owner,
                WindowState = WindowState.Maximized,
                AllowsTransparency = true,
                Background = Brushes.Transparent,
                WindowStyle = WindowStyle.None,
            };
            try
            {
                var result = window.ShowDialog();
                // DataContext is cleared once the dialog closes, detaching the view from its view
                // model before the result is returned.
                slideToExecuteView.DataContext = null;
                return result;
            }
            catch (Exception)
            {
                // Any exception from building or showing the dialog is reported as false, so the
                // caller treats it like a refusal and sends nothing.
                return false;
            }
        }

        #region 登录控制相关

        /// <summary>
        /// 自动登录按钮是否可用
        /// </summary>
        public bool IsAllowedLoginBtnEnabled
        {
            get { return _IsAllowedLoginBtnEnabled; }
            // MvvmLight's Set stores the value and raises PropertyChanged only when the new value
            // differs from the current one.
            set { Set(() => IsAllowedLoginBtnEnabled, ref _IsAllowedLoginBtnEnabled, value); }
        }
        #endregion

        #region "界面控制"
        /// <summary>
        /// 指示是否打开侧边栏
        /// </summary>
        public bool IsOpenPopup
        {
            get { return _IsOpenPopup; }
            set { Set(() => IsOpenPopup, ref _IsOpenPopup, value); }
        }

        #endregion

        #region "Copter列表相关"
        /// <summary>
        /// 被选中的 copter
        /// </summary>
        public CopterModel SelectedCopterEty
        {
            get { return _SelectedCopterEty; }
            set
            {
                var old = _SelectedCopterEty;
                // Set returns false when the same copter is assigned again, so reselecting a
                // copter skips every side effect below.
                if (Set(() => SelectedCopterEty, ref _SelectedCopterEty, value))
                {
                    // A change is also raised for DataContext, so bindings on that property
                    // re-read it after each effective selection change.
                    RaisePropertyChanged(nameof(DataContext));

                    // The line-target marker flag is cleared on every effective change, including
                    // when the selection becomes null.
                    IsShowedLineTargetMarker = false;
                    if (_SelectedCopterEty != null)
                    {
                        // The new copter's cached parameter set becomes SelectedFSParams; with no
                        // selection it is set to null in the else branch.
                        SelectedFSParams = _SelectedCopterEty.FSParamsCache;
                        SimpleActionViewModelBase simple = _SelectedCopterEty.SelectedSimpleAction;
                        simple?.OnLoadUI();
                        // The marker takes the next value of the shared _ZIndexCurrent counter,
                        // which AddMarkersForCopterModel also advances. For example, with the
                        // counter at 7 the marker gets 7 and the counter becomes 8, so it draws
                        // above every marker numbered earlier.
                        GMapMarker marker = SelectedCopterEty.CopterMapContext?.CopterMarker;
                        if (marker != null)
                        {
                            var index = CollectionViewModel.Collection.Max(model => model.CopterMapContext.CopterMarker.ZIndex);
                            marker.ZIndex = _ZIndexCurrent++;
                        }
                    }
                    else
                    {
                        SelectedFSParams = null;
                    }

                    // The previous copter's simple action is unloaded only after the new copter's
                    // action has been loaded.
                    if (old != null)
                    {
                        SimpleActionViewModelBase simple = old.SelectedSimpleAction;
                        simple?.OnUnloadUI();
                    }
                }
            }
        }
        /// <summary>
        /// 被选中的Copter列表（多选）
        /// </summary>
        public IList SelectedCopterEties
        {
            get { return _SelectedCopterEties; }
            set
            {
                // Unlike the other setters, this one assigns and notifies even when the same list
                // is passed again, and it also broadcasts the list to messenger listeners.
                _SelectedCopterEties = value;
                RaisePropertyChanged(nameof(SelectedCopterEties));
                MessengerInstance.Send(new SelectedCopterModelsChangedMvvmMsg() { SelectedCopterModels = value, });
            }
        }

        public GetCopterPagedListViewModel CollectionViewModel
        {
            get { return _collectionViewModel; }
            protected set { _collectionViewModel = value; }
        }
        
        /// <summary>
        /// 侧边栏的对于的右侧的元素
        /// </summary>
        public UIElement PopupPlacementTarget
        {
            get { return _PopupPlacementTarget; }
            set { Set(() => PopupPlacementTarget, ref _PopupPlacementTarget, value); }
        }
        public LoginManager LoginManager
        {
            get { return _loginManager; }
            protected set { _loginManager = value; }
        }

        public ICommand SelectionChangedCommand
        {
            get
            {
                return _SelectionChangedCommand ?? (_SelectionChangedCommand = new RelayCommand<SelectionChangedEventArgs>((arg) =>
                {
                    OnCopterSelectionChanged(arg);
                }));
            }
        }

        public ICommand SelectAllCommand
        {
            get
            {
                // The command parameter must be the ListBox itself, since SelectAll is called on
                // it directly.
                return _SelectAllCommand ?? (_SelectAllCommand = new RelayCommand<ListBox>((lb) =>
                {
                    lb.SelectAll();
                }));
            }
        }

        public ICommand AddDroneCommand
        {
            get
            {
                return _AddDroneCommand ?? (_AddDroneCommand = new RelayCommand<UIElement>((popup) =>
                {
                    AddNewCopterModelAndMarkersInDABAsync(popup);
                }));

            }
        }

        public ICommand DeleteDroneCommand
        {
            get
            {
                return _DeleteDroneCommand ?? (_DeleteDroneCommand = new RelayCommand(() =>
                {
                    DeleteEditingCopter();
                }));

            }
        }

        public ICommand ConnectDroneCommand
        {
            get
            {
                return _ConnectDroneCommand ?? (_ConnectDroneCommand = new RelayCommand<FrameworkElement>((popup) =>
                {
                    OnConnectButtonClickedAsync(popup);
                }));

            }
        }

        public ICommand DisconnectDroneCommand
        {
            get
            {
                return _DisconnectDroneCommand ?? (_DisconnectDroneCommand = new RelayCommand<FrameworkElement>((popup) =>
                {
                    OnThreadDisConnectButtonClickedAsync(popup);
                }));

            }
        }

        public ICommand ShowPopupAboutCopterConfigCommand
        {
            get
            {
                return _ShowPopupAboutCopterConfigCommand ?? (_ShowPopupAboutCopterConfigCommand = new RelayCommand<FrameworkElement>((popup) =>
                {
                    ShowPresetActionMenu(popup);
                }));

            }
        }

        public ICommand ShowPopupAboutCopterConfigCommand2
        {
            get
            {
                return _ShowPopupAboutCopterConfigCommand2 ?? (_ShowPopupAboutCopterConfigCommand2 = new RelayCommand<FrameworkElement>((popup) =>
                {
                    ShowPresetActionMenuForItem(popup);
                }));

            }
        }
        public ICommand PidSettingCommand
        {
            get
            {
                return _PidSettingCommand ?? (_PidSettingCommand = new RelayCommand<FrameworkElement>((popup) =>
                {
                    // Forwards the clicked element unchanged to PIDSettingCmd.
                    PIDSettingCmd.Execute(popup);
                }));

            }
        }

        public ICommand UCloudSettingCommand
        {
            get
            {
                return _UCloudSettingCommand ?? (_UCloudSettingCommand = new RelayCommand<FrameworkElement>((popup) =>
                {
                    OnSaveVideoFilefolderButtonClickedView(popup);
                }));
            }
        }

        public ICommand ConnectPrireRaServerCommand
        {
            get
            {
                return _ConnectPrireRaServerCommand ?? (_ConnectPrireRaServerCommand = new RelayCommand<FrameworkElement>((popup) =>
                {
                    OnSavePictureFilefolderButtonClickedView(popup);
                }));

            }
        }

        public ICommand PidSettingCommand2
        {
            get
            {
                return _PidSettingCommand2 ?? (_PidSettingCommand2 = new RelayCommand<FrameworkElement>((popup) =>
                {
                }));
            }
        }

        /// <summary>
        /// The collection's CollectionChanged handler is hooked right after the collection view
        /// model is created, before any copter is added to it. This instance then registers for
        /// five messenger message types and resolves LoginManager from SimpleIoc.Default to listen
        /// for CopterAdded.
        /// </summary>
        void InitCopterListManage()
        {
            CollectionViewModel = new GetCopterPagedListViewModel();
            CollectionViewModel.Collection.CollectionChanged += Collection_CollectionChanged;
            MessengerInstance.Register<DesireToGetSelectedCopterMvvmMsg>(this, OnDesireToGetSelectedCopter);
            MessengerInstance.Register<StartToPlaybackCopterMvvmMsg>(this, OnStartToPlaybackCopter);
            MessengerInstance.Register<StopToPlayBackCopterMvvmMsg>(this, OnStopToPlaybackCopter);
            MessengerInstance.Register<LoginStateChangedMvvmMsg>(this, OnLoginStateChanged);
            MessengerInstance.Register<WifiReconnectedIn5SecondsMvvmMsg>(this, OnWifiReconnectedIn5Seconds);
            LoginManager = SimpleIoc.Default.GetInstance<LoginManager>();
            LoginManager.CopterAdded += LoginManager_CopterAdded;
        }

        void DisposeCopterListManage()
        {
            // Relies on InitCopterListManage having run; CollectionViewModel and LoginManager are
            // dereferenced without null checks.
            CollectionViewModel.Collection.CollectionChanged -= Collection_CollectionChanged;
            CollectionViewModel.Dispose();
            LoginManager.CopterAdded -= LoginManager_CopterAdded;
        }
        #endregion
        #region Private"
        /// <summary>
        /// Attaches the copter's map context to MapView and adds four items to Markers: the copter,
        /// home and target markers and the home-to-first-waypoint trail. Each item is created only
        /// when the context does not hold one yet, so adding a copter again reuses its existing
        /// markers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void AddMarkersForCopterModel(CopterModel copterModel)
        {
            var copterMapContext = copterModel.CopterMapContext;
            copterMapContext.MapView = MapView;
            double wgs_lat, wgs_lon;
            // The copter's WGS84 fix is converted in place to GCJ02 for the map; without a Copter
            // the position is 0,0.
            if (copterModel.Copter != null)
            {
                wgs_lat = copterModel.Copter.Latitude;
                wgs_lon = copterModel.Copter.Longitude;
                MyGMapControl.ConverterLatLng(ref wgs_lat, ref wgs_lon, GpsDataType.WGS84, GpsDataType.GCJ02);
            }
            else
            {
                wgs_lat = wgs_lon = 0;
            }
            if (copterMapContext.CopterMarker == null)
            {
                var markOfCopter = new MarkOfCopter()
                {
                    DataContext = copterModel,
                };
                var marker = MarkUpdateHelper.CreateGmapMarker(PointLatLng.Empty, MarkerType.Copter, markOfCopter) as CpGMapMarker;
                copterMapContext.CopterMarker = marker;
                // This position is applied only when the marker is first created; a reused marker
                // keeps the position it already has.
                copterMapContext.CopterMarker.Position = new PointLatLng(wgs_lat, wgs_lon);
                copterMapContext.CopterMarker.Copter = copterModel.Copter;
                // Takes the next value of the shared z-order counter, so a newly created copter
                // marker draws above markers numbered before it.
                copterMapContext.CopterMarker.ZIndex = _ZIndexCurrent++;
            }

            // Runs whether or not the marker was just created, so reused markers return to the map
            // as well.
            Markers.Add(copterMapContext.CopterMarker);


            if (copterMapContext.HomeMarker == null)
            {
                // Home and target markers are created collapsed and at an empty position, so
                // nothing is shown until they are placed.
                var homeTag = new MarkOfHome() { Visibility = Visibility.Collapsed };
                copterMapContext.HomeMarker = MarkUpdateHelper.CreateGmapMarker(PointLatLng.Empty, MarkerType.UserDefine, homeTag);

            }
            Markers.Add(copterMapContext.HomeMarker);
            if (copterMapContext.TargetMarker == null)
            {
                MarkOfTarget wpMarkerView = new MarkOfTarget() { Visibility = Visibility.Collapsed };
                copterMapContext.TargetMarker = MarkUpdateHelper.CreateGmapMarker(PointLatLng.Empty, MarkerType.UserDefine, wpMarkerView);

            }
            Markers.Add(copterMapContext.TargetMarker);
            if (copterMapContext.TrailFromHomeToFirstGoToWp == null)
            {
                copterMapContext.TrailFromHomeToFirstGoToWp = MarkUpdateHelper.CreateGmapRoute(MapView,PointLatLng.Empty,PointLatLng.Empty, LINE_BRUSH
                    ,routeThickness: 2);
                if (copterMapContext.TrailFromHomeToFirstGoToWp!=null)
                {
                    var shp = copterMapContext.TrailFromHomeToFirstGoToWp.Shape as Path;
                    if (shp!=null)
                    {
                        // The trail's stroke is bound to the copter's CopterColor, so recolouring
                        // the copter recolours this line without building it again.
                        var bind = new System.Windows.Data.Binding("CopterColor")
                        {
                            Source = copterModel,
                        };
                        shp.SetBinding(Path.StrokeProperty, bind);
                    }
                }
            }
            Markers.Add(copterMapContext.TrailFromHomeToFirstGoToWp);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void RemoveMarkersForCopterModel(CopterModel copterModel)
        {
            // Removes the four items added by AddMarkersForCopterModel but keeps them in the map
            // context for reuse; flight-trail segments, by contrast, are removed from both Markers
            // and FloughtTrail.
            var copterMapContext = copterModel.CopterMapContext;
            Markers.Remove(copterMapContext.CopterMarker);
            Markers.Remove(copterMapContext.HomeMarker);
            Markers.Remove(copterMapContext.TargetMarker);
            Markers.Remove(copterMapContext.TrailFromHomeToFirstGoToWp);
            var count = copterMapContext.FloughtTrail.Count;
            // Walks backwards so that RemoveAt(i) never shifts an index still to be visited; with
            // three segments it removes index 2, then 1, then 0.
            for (int i = count - 1; i >= 0; i--)
            {
                var trail = copterMapContext.FloughtTrail[i];
                copterMapContext.FloughtTrail.RemoveAt(i);
                Markers.Remove(trail);
            }
            copterMapContext.FloughtTrail.Clear();
        }


        /// <summary>
        /// Puts the copter's way line on the map. Each plain mission item gets a marker, and
        /// collection items attach their own elements. Marker positions, length and time are then
        /// recomputed, and the route line is added last; a null way line does nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void AddFlightPlanMarkersForCopterModel(CopterModel copterModel)
        {
            var waylineModel = copterModel.WayLine;
            if (waylineModel != null)
            {
                // IndexCount is reset to zero before any marker is added back through AddMarker.
                waylineModel.IndexCount = 0;
                var subItems = waylineModel.SubItems;
                for (int i = 0; i < subItems.Count; i++)
                {
                    var item = subItems[i];
                    MissionEx missionEx = item as MissionEx;
                    if (missionEx != null)
                    {
                        // Items whose action is not a GoToAction get a localized name, looked up
                        // with the key Item_Type followed by their ActionType value.
                        if (missionEx.Action is GoToAction == false)
                        {
                            missionEx.Name = App.LangMgr.GetResource($"Item_Type{missionEx.ActionType}");
                        }
                        // A marker is rebuilt both when it is missing and when it exists but has
                        // no shape.
                        if (missionEx.GMapMarker == null || missionEx.GMapMarker.Shape == null)
                            missionEx.GMapMarker = base.CreateMarker(missionEx);
                        // The last argument is true only for the final entry of SubItems.
                        this.AddMarker(waylineModel, missionEx.GMapMarker, i == subItems.Count - 1);
                        continue;
                    }

                    var missionExCollectionBase = item as MissionExCollectionBase;
                    missionExCollectionBase?.AddAttachElementsToMap(this.MapView, true);

                }
                WayLineHelper.UpdateMissionMarkersPosition(waylineModel);
                // CalWayPointsStretch returns the stretch and hands back the total time through
                // its out parameter; that time is stored as Timespan.
                waylineModel.Stretch = WayLineHelper.CalWayPointsStretch(waylineModel, out var totalTime);
                waylineModel.Timespan = totalTime;
                // The route line is created and coloured only once; later calls re-add the
                // existing route with whatever colour it holds.
                if (waylineModel.Route == null)
                {
                    waylineModel.Route = CreateRoute(waylineModel);
                    waylineModel.Route.SetPathColor(copterModel.CopterColor);
                }
                Markers.Add(waylineModel.Route);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void RemoveFlightPlanMarkersForCopterModel(WayLine wayLine)
        {
            // Walks SubItems from the last entry to the first, passing each plain mission item's
            // marker and index to DeleteMarker and letting collection items detach their own
            // elements, then removes the route line; a null way line does nothing.
            if (wayLine != null)
            {
                var subItems = wayLine.SubItems;
                for (int i = subItems.Count - 1; i >= 0; i--)
                {
                    var item = subItems[i];
                    MissionEx missionEx = item as MissionEx;
                    if (missionEx != null)
                    {
                        DeleteMarker(wayLine, missionEx.GMapMarker, i);
                        continue;
                    }

                    var missionExCollectionBase = item as MissionExCollectionBase;
                    missionExCollectionBase?.RemoveAttachElementsFromMap(this.MapView, true);
                }
                Markers.Remove(wayLine.Route);
            }
        }

        /// <summary>
        /// 处理所有copter的Markers的可视状态
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void HandleMarkersVisibilityIfConnectedChanged()
        {
            // Applies the per-copter visibility rule to every copter in the collection, whatever
            // its previous state.
            foreach (var copterModel in CollectionViewModel.Collection)
            {
                HandleMarkerVisibilityForOneCopter(copterModel);
            }
        }

        /// <summary>
        /// 处理一个copter上的Markers的可视状态
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void HandleMarkerVisibilityForOneCopter(CopterModel copterModel)
        {
            // Returns without changing anything when the model, its Copter or its WayLine is null,
            // so a copter without a way line also keeps its home-trail visibility unchanged.
            if(copterModel is null) return;
            var currentCopter= copterModel.Copter;
            if (currentCopter is null) return;
            var route= copterModel.WayLine;
            if (route is null) return;
            // A connected copter shows, and a disconnected one collapses, its route line,
            // home-to-first-waypoint trail and every mission marker; the copter, home and target
            // markers are left untouched.
            var visibility = currentCopter.IsConnected ? Visibility.Visible : Visibility.Collapsed;
            var globalFlyHistory = route.Route;
            if (globalFlyHistory!=null)
            {
                var shp = globalFlyHistory.Shape;
                if (shp != null)
                {
                    shp.Visibility = visibility;
                }
            }
            var trailFromHomeToFirstGoToWp = copterModel.CopterMapContext?.TrailFromHomeToFirstGoToWp;
            if (trailFromHomeToFirstGoToWp != null)
            {
                var shp = trailFromHomeToFirstGoToWp.Shape;
                if (shp != null)
                {
                    shp.Visibility = visibility;
                }
            }
            
            foreach (var item in route.SubItems)
            {
                MissionEx missionEx = item as MissionEx;
                if (missionEx != null)
                {
                    var marker = missionEx.GMapMarker;
                    if (marker != null)
                    {
                        var shp = marker.Shape;
                        if (shp != null)
                        {
                            shp.Visibility = visibility;
                        }
                    }

                    continue;
                }

                var missionExCollectionBase = item as MissionExCollectionBase;
                if (missionExCollectionBase != null)
                {
                    // Collection items receive the raw connection flag and apply their own
                    // visibility rule to their attached elements.
                    missionExCollectionBase.ChangeAttachedUIElementVisibleState(currentCopter.IsConnected);
                }
            }
        }
        /// <summary>
        /// 处理某一个Copter模型上的Markers的于连接状态有关的可视状态
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void HandleMarkerConnectStatusForOneCopter(CopterModel copterModel, bool isConnected)
        {
            // Instead of hiding the route, this paints its path transparent when disconnected and
            // restores CopterColor when connected; a null way line or route is skipped.
            copterModel.WayLine?.Route?.SetPathColor(isConnected ? copterModel.CopterColor : Brushes.Transparent);
        }

        #endregion
    }
}
