/*
 * A map view model for favorite points, which are named positions with an altitude. Points are
 * created from a map double-click or double-tap, at the map centre, or from a messenger message.
 * Each new point is first sent to SystemEnvir.DataProvider and is added to
 * CollectionViewModel.Collection and selected only if the server accepts it. Changing the list
 * selection adds or removes a draggable marker per selected point. Points keep WGS84 coordinates
 * and the map works in GCJ-02, so every crossing between them goes through
 * MyGMapControl.ConverterLatLng. Edits to the selected point set IsModified, and leaving the point
 * or the tab asks whether to save or revert.
 */
using PrireRa.Copters;
using PrireRa.Geography;
using PrireRa.ImageControl;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.Views;
using GalaSoft.MvvmLight.Command;
using GMap.NET;
using GMap.NET.WindowsPresentation;
using System;
using System.Collections;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.Generic;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    public class FavoriteWayPointsViewModel : MapAndCopterRefViewModelBase2
    {
        /// <summary>
        /// Set on mouse or touch press. UpdatePointByElement subtracts it so the marker keeps the
        /// grip offset instead of snapping its anchor to the pointer.
        /// </summary>
        private Point _deltaPoint; // MouseMove时与鼠标的相对点

        /// <summary>
        /// True from a left-button press on a marker until its release. It gates
        /// MarkerShape_MouseMove, and it stops _favoritePoint_PropertyChanged from recentring the
        /// map while a mouse drag moves the point.
        /// </summary>
        private bool _isPressedMarker;

        /// <summary>
        /// The touch counterpart of _isPressedMarker. It gates TouchMove and decides whether
        /// TouchUp releases touch capture.
        /// </summary>
        private bool _isTouchedMarker;

        /// <summary>
        /// Raised only around the SelectedFavoritePoint assignment in CreateFavPointByMouseOrTouch,
        /// so only work done synchronously inside that assignment sees it. When set, it keeps the
        /// map from jumping to the new point.
        /// </summary>
        private bool _isBlockMovingMapToPoint;

        /// <summary>
        /// Holds the copter marker, home and target markers and flight-trail markers.
        /// AddCopterPoint fills it and RemoveCopterPoint takes all of them back off the map.
        /// </summary>
        private readonly CopterMapContext _copterMapContext = new CopterMapContext();

        #region 定位

        private ICommand _LocateDroneCommand;

        #endregion
        /// <summary>
        /// Setting a non-null copter draws nothing here; the marker appears only through
        /// LocateDrone. A real change to null clears every copter-related marker.
        /// </summary>
        public override ICopter SelectedCopter
        {
            get => _SelectedCopter;
            set
            {
                // Set returns true only when the value actually changed, so assigning null twice
                // clears the map once.
                if (Set(() => SelectedCopter, ref _SelectedCopter, value))
                {
                    if (_SelectedCopter == null)
                    {
                        RemoveCopterPoint();
                    }
                }
            }
        }

        #region 构造函数

        /// <summary>
        /// InitForFavoritePointList is async void, so the constructor returns before the first page
        /// of points has loaded.
        /// </summary>
        public FavoriteWayPointsViewModel()
        {
            InitForFavoritePointList();
        }

        #endregion

        #region 资源释放
        /// <summary>
        /// Unregisters the messenger handlers and disposes the paged collection before the base
        /// tears down the map side.
        /// </summary>
        public override void Dispose()
        {
            DisposeForFavoritePointList();
            base.Dispose();
        }
        #endregion

        #region 公开属性

        /// <summary>
        /// 绘制飞行器位置的ViewModel
        /// </summary>
        public CopterMapContext CopterMapContext => _copterMapContext;

        #endregion

        #region 公开命令

        /// <summary>
        /// 定位旧款飞行器的位置
        /// </summary>
        public ICommand LocateDroneCommand => _LocateDroneCommand ?? (_LocateDroneCommand = new RelayCommand(LocateDrone));

        #endregion

        #region 私有方法

        #region 基本操作集合点

        /// <summary>
        /// 创建marker对象
        /// </summary>
        /// <param name="favoritepoint">集合点数据对象</param>
        /// <param name="position">插入marker的坐标</param>
        /// <returns></returns>
        private WpGMapMarker CreateMarker(FavoritePoint favoritepoint,
            PointLatLng? position = null)
        {
            // With no position, the point's stored WGS84 coordinates are converted to GCJ-02 for
            // display. A given position is used as-is, so it must already be in map coordinates.
            // The marker and data point reference each other, and the shape's Tag points back at
            // the marker so the drag handlers can find it from the event sender.
            WpGMapMarker marker;
            if (position == null)
            {
                double lat = favoritepoint.Latitude;
                double lng = favoritepoint.Longitude;
                MyGMapControl.ConverterLatLng(ref lat, ref lng, GpsDataType.WGS84, GpsDataType.GCJ02);
                marker = new WpGMapMarker(new PointLatLng(lat, lng));
            }
            else
            {
                marker = new WpGMapMarker((PointLatLng)position);
            }
            marker.MissionEx = favoritepoint;
            marker.ZIndex = 1;
            // 绘制集合点图标
            FavoritePointMark baseControl = new FavoritePointMark
            {
                Tag = marker
            };
            // Anchors the icon's bottom-centre on the position. For example, a 30×40 icon gets
            // offset (-15,-40), so its tip sits on the coordinate.
            marker.Offset = new Point(-baseControl.Width / 2, -baseControl.Height);
            marker.Shape = baseControl;
            // Back-reference used by OnSelectionChanged, FavPoint_PropertyChanged and deletion to
            // reach the marker from the data point.
            marker.MissionEx.GMapMarker = marker;
            return marker;
        }

        #endregion

        /// <summary>
        /// 如果SelectedCopter不为空，就把该Copter的当前位置加到地图上
        /// </summary>
        private void AddCopterPoint()
        {
            // The caller must ensure SelectedCopter is not null; LocateDrone checks this. The
            // marker is built once and afterwards only has its position moved.
            double lat = SelectedCopter.Latitude;
            double lng = SelectedCopter.Longitude;
            // 飞行器是WGS84坐标系，谷歌电子地图是火星坐标系（GCJ-02）
            MyGMapControl.ConverterLatLng(ref lat, ref lng, GpsDataType.WGS84, GpsDataType.GCJ02);
            // Hands the current map to the context; RemoveCopterPoint sets it back to null.
            var mapcontext = CopterMapContext;
            mapcontext.MapView = MapView;
            if (mapcontext.CopterMarker == null)
            {
                // 有时候没有经纬度就去 / 0 ，会中断程序，创建最后一个地图标记的时候出现
                mapcontext.CopterMarker =
                    MarkUpdateHelper.CreateGmapMarker(PointLatLng.Empty, MarkerType.Copter,
                        new MarkOfCopter() { DataContext = SelectedCopter }) as CpGMapMarker;
                mapcontext.CopterMarker.Position = new PointLatLng(lat, lng);
                mapcontext.CopterMarker.Copter = SelectedCopter;
            }
            else
            {
                mapcontext.CopterMarker.Position = new PointLatLng(lat, lng);
            }
            // 放置Copter的Marker
            if (!Markers.Contains(mapcontext.CopterMarker))
            {
                Markers.Add(mapcontext.CopterMarker);
            }
        }

        /// <summary>
        /// 把飞行器从地图中移出来
        /// </summary>
        private void RemoveCopterPoint()
        {
            // Remove calls on markers that are absent or null have no effect on the collection, so
            // this can run when no copter was ever shown.
            var mapcontext = CopterMapContext;
            Markers.Remove(mapcontext.CopterMarker);
            Markers.Remove(mapcontext.HomeMarker);
            Markers.Remove(mapcontext.TargetMarker);
            // Walking backwards keeps the RemoveAt indices valid while the trail shrinks.
            for (var i = mapcontext.FloughtTrail.Count - 1; i >= 0; i--)
            {
                var route = mapcontext.FloughtTrail[i];
                mapcontext.FloughtTrail.RemoveAt(i);
                Markers.Remove(route);
            }
            mapcontext.FloughtTrail.Clear();
            mapcontext.MapView = null;
        }

        /// <summary>
        /// A null marker is ignored. Every handler attached here is detached in DeleteMarker; the
        /// two must stay paired, or a marker shown twice would fire its drag handlers twice.
        /// </summary>
        private void AddMarker(WpGMapMarker marker)
        {
            LogHelper.MainLog.Debug("FavPointsViewModel===inside AddMarker ");
            if (marker != null)
            {
                Markers.Add(marker);
                // 绑定PC版marker的相关事件
                marker.Shape.MouseLeftButtonDown += MarkerShape_MouseLeftButtonDown;
                marker.Shape.MouseMove += MarkerShape_MouseMove;
                marker.Shape.MouseLeftButtonUp += MarkerShape_MouseLeftButtonUp;
                // 绑定Pad版marker的相关事件
                marker.Shape.TouchDown += MarkerShape_TouchDown;
                marker.Shape.TouchMove += MarkerShape_TouchMove;
                marker.Shape.PreviewStylusDown += MarkerShape_StylusDown; // StylusDown在触摸屏有触摸笔的情况下发生，e.Handle能禁用min win定义的frame，比如Touch手势会囊括进去，TouchDown事件接收不到
                marker.Shape.TouchUp += MarkerShape_TouchUp;
                // 绑定marker数据源
                marker.MissionEx.PropertyChanged += FavPoint_PropertyChanged;
            }
        }

        /// <summary>
        /// Exact mirror of AddMarker. OnSelectionChanged calls it for each deselected point, so a
        /// hidden marker stops reacting to input and to data changes.
        /// </summary>
        private void DeleteMarker(WpGMapMarker marker)
        {
            LogHelper.MainLog.Debug("FavPointsViewModel===inside DeleteMarker ");
            if (marker != null)
            {
                Markers.Remove(marker);
                marker.Shape.MouseLeftButtonDown -= MarkerShape_MouseLeftButtonDown;
                marker.Shape.MouseMove -= MarkerShape_MouseMove;
                marker.Shape.MouseLeftButtonUp -= MarkerShape_MouseLeftButtonUp;
                marker.Shape.TouchDown -= MarkerShape_TouchDown;
                marker.Shape.TouchMove -= MarkerShape_TouchMove;
                marker.Shape.PreviewStylusDown -= MarkerShape_StylusDown;
                marker.Shape.TouchUp -= MarkerShape_TouchUp;
                marker.MissionEx.PropertyChanged -= FavPoint_PropertyChanged;
            }
        }

        /// <summary>
        /// clickPoint is the pointer in map pixels. Adding half the width and the full height,
        /// minus the grip offset, gives the anchor pixel. Example: a 30×40 icon gripped at (10,25)
        /// with the pointer at (200,300) gives (205,315). Point is a struct, so the caller's value
        /// is unchanged, and the int casts drop fractional pixels.
        /// </summary>
        private void UpdatePointByElement(Point clickPoint, FrameworkElement element, WpGMapMarker marker)
        {
            clickPoint.X += element.Width / 2 - _deltaPoint.X;
            clickPoint.Y += element.Height - _deltaPoint.Y;
            // RefreshMissionLatLng runs only after Position has been set.
            marker.Position = MapView.FromLocalToLatLng((int)clickPoint.X, (int)clickPoint.Y);
            // CP坐标系在移动时是无法计算，必须要更新后再处理
            RefreshMissionLatLng(marker);
        }

        /// <summary>
        /// 当Map.Loaded，可以立即设置坐标系为Gcj02
        /// </summary>
        protected override void MapViewLoaded()
        {
            // 2018.5.26 设置上一次默认的模型坐标系
            if (ReadDefaultMapPositionFromConfig(CoordinateSystemType.CoordinateSystem) == false)
            {
                // Runs only when no saved map position could be restored; the base setup follows
                // either way.
                LocatePeopleCommand.Execute(null); //定位用户
            }
            // base中基本都是默认操作
            base.MapViewLoaded();
        }

        /// <summary>
        ///  创建一个收藏点
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        private async Task CreateFavPointByMouseOrTouch(PointLatLng point)
        {
            // 2018.9.15 返回的RawPoint本质是Gcj02，但是在运行时被转化为与显示器密度相同的点
            double lat = point.Lat;
            double lng = point.Lng;
            // Map pixels convert to GCJ-02, while stored points are WGS84, which is the reverse of
            // CreateMarker's conversion.
            MyGMapControl.ConverterLatLng(ref lat, ref lng, GpsDataType.GCJ02, GpsDataType.WGS84);
            // Default names are a localized prefix plus the incremented counter, so the first
            // point created this session ends in 1. The counter still advances if the server
            // rejects the point.
            var favPoint = new FavoritePoint
            {
                Name = string.Format("{0}{1}", App.LangMgr.GetResource("newfavpoint"), ++_indexCode),
                Altitude = 50,
                Latitude = lat,
                Longitude = lng
            };
            // A false reply drops the point silently; only an exception is logged and shown to the
            // user.
            try
            {
                bool ok = await SystemEnvir.DataProvider.AddFavWayPoint(SystemEnvir.UserName, favPoint);
                if (ok)
                {
                    CollectionViewModel.Collection.Add(favPoint);
                    // Keeps the selection logic from moving the map, because the user has just
                    // double-clicked exactly where the point is.
                    _isBlockMovingMapToPoint = true;
                    SelectedFavoritePoint = favPoint;
                    _isBlockMovingMapToPoint = false;
                }
            }
            catch (Exception ex)
            {
                LogHelper.MainLog.Error(ex);
                PrireRaMessageBox.Show(App.LangMgr.GetResource("FavoritePointOperateNetWorkError"));
            }
        }

        /// <summary>
        /// Converts the double-click pixel to map coordinates and creates a point there. Focus goes
        /// back to the map only after the server call finishes.
        /// </summary>
        protected override async void OnMapView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            LogHelper.MainLog.Debug("FavoriteViewModel===MouseDoubleClick==enter");
            var control = sender as MyGMapControl;
            var p = e.GetPosition(control);
            var pt = control.FromLocalToLatLng((int)p.X, (int)p.Y);
            await CreateFavPointByMouseOrTouch(pt);
            // 点击地图地图的时候，地图的焦点应该落在地图上面
            FocusManager.SetFocusedElement(Window.GetWindow(MapView), MapView);
        }

        /// <summary>
        /// Touch twin of the double-click handler, using the touch point relative to the map
        /// control.
        /// </summary>
        protected override async void OnMapView_DoubleTouch(object sender, TouchEventArgs e)
        {
            LogHelper.MainLog.Debug("FavoriteViewModel===OnMapView_DoubleTouch==enter");
            var control = sender as MyGMapControl;
            var p = e.GetTouchPoint(control).Position;
            var pt = control.FromLocalToLatLng((int)p.X, (int)p.Y);
            await CreateFavPointByMouseOrTouch(pt);
            // 点击地图地图的时候，地图的焦点应该落在地图上面
            FocusManager.SetFocusedElement(Window.GetWindow(MapView), MapView);
        }

        protected override void OnMainWindowClosing(MainWindowClosingMvvmMsg e)
        {
            base.OnMainWindowClosing(e);
            // Runs after the base closing handling and stores the current map position for
            // MapViewLoaded to restore next time.
            WriteDefaultMapPositionToConfig(CoordinateSystemType.CoordinateSystem);
        }

        #region marker点击移动事件

        /// <summary>
        /// The map's drag button moves to the middle button so a left-drag moves the marker and not
        /// the map; the button-up handler restores it. Selecting the point may queue a save prompt
        /// for the previously selected one.
        /// </summary>
        private void MarkerShape_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // 因为这个Viewer有DirectlyOverElement这个属性，所以会和点击后拖动地图的手势发生冲突
            MapView.DragButton = MouseButton.Middle;
            var element = sender as FrameworkElement;
            if (element != null)
            {
                _deltaPoint = e.GetPosition(element); // 单独计算这个时间段内的Marker的偏移量
                _isPressedMarker = true;

                var marker = element.Tag as WpGMapMarker;
                SelectedFavoritePoint = marker.MissionEx as FavoritePoint;
                // Capture keeps MouseMove and MouseLeftButtonUp arriving when the pointer leaves
                // the small icon during a fast drag.
                Mouse.Capture(element); //只发生在鼠标上

                // Handled stops the map from also treating the press as its own.
                e.Handled = true;
            }
        }

        private void MarkerShape_MouseMove(object sender, MouseEventArgs e)
        {
            // Checking the real button state as well means a release lost elsewhere cannot leave
            // the marker following the pointer.
            if (_isPressedMarker && Mouse.LeftButton == MouseButtonState.Pressed)
            {
                var element = sender as FrameworkElement;
                if (element != null)
                {
                    var marker = element.Tag as WpGMapMarker;
                    if (marker != null)
                    {
                        var clickPoint = e.GetPosition(MapView);
                        UpdatePointByElement(clickPoint, element, marker);
                    }
                }
            }
        }

        private void MarkerShape_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Restores left-drag panning and releases the capture taken on press.
            MapView.DragButton = MouseButton.Left;
            var element = sender as FrameworkElement;
            if (element != null)
            {
                _isPressedMarker = false;
                Mouse.Capture(null);
            }
        }

        /// <summary>
        /// Map touch and manipulation are disabled so the finger drags the marker instead of
        /// panning. This happens even if the sender is not a FrameworkElement, and TouchUp always
        /// turns them back on.
        /// </summary>
        private void MarkerShape_TouchDown(object sender, TouchEventArgs e)
        {
            var element = sender as FrameworkElement;
            if (element != null)
            {
                _deltaPoint = e.GetTouchPoint(element).Position;
                _isTouchedMarker = true;
                // Touch capture keeps TouchMove and TouchUp on this shape while the finger moves
                // off it.
                element.CaptureTouch(e.TouchDevice);
            }
            MapView.TouchEnabled = false;
            MapView.IsManipulationEnabled = false;
            e.Handled = true;
        }

        private void MarkerShape_TouchMove(object sender, TouchEventArgs e)
        {
            if (_isTouchedMarker)
            {
                var element = sender as FrameworkElement;
                if (element != null)
                {
                    var marker = element.Tag as WpGMapMarker;
                    if (marker != null)
                    {
                        var clickPoint = e.GetTouchPoint(MapView).Position;
                        UpdatePointByElement(clickPoint, element, marker);
                    }
                }
            }
            // Marked handled even when no drag is active, so touch moves over a marker never reach
            // the map.
            e.Handled = true;
        }

        private void MarkerShape_TouchUp(object sender, TouchEventArgs e)
        {
            var element = sender as FrameworkElement;
            if (element != null && _isTouchedMarker)
            {
                _isTouchedMarker = false;
                element.ReleaseTouchCapture(e.TouchDevice);
            }
            // Re-enabled unconditionally, undoing TouchDown.
            MapView.TouchEnabled = true;
            MapView.IsManipulationEnabled = true;
            e.Handled = true;
        }

        private void MarkerShape_StylusDown(object sender, StylusDownEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Only the selected point's marker follows coordinate edits. The stored WGS84 values are
        /// converted to GCJ-02 before moving it; Name changes are ignored here.
        /// </summary>
        private void FavPoint_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var fav = sender as MissionEx;
            if (e.PropertyName.Equals("Latitude") ||
                e.PropertyName.Equals("Longitude"))
            {
                if (SelectedFavoritePoint == fav)
                {
                    double lat = fav.Latitude;
                    double lng = fav.Longitude;
                    MyGMapControl.ConverterLatLng(ref lat, ref lng, GpsDataType.WGS84, GpsDataType.GCJ02);
                    SelectedFavoritePoint.GMapMarker.Position = new PointLatLng(lat, lng);
                }
            }
        }

        #endregion

        #endregion

        #region 组件数据绑定

        /// <summary>
        /// Receives the ListBox's live SelectedItems in OnSelectionChanged. RemoveFavoritePoints
        /// reads it to know what to delete.
        /// </summary>
        private IList _selectedFavoritePoints;
        public IList SelectedFavoritePoints
        {
            get { return _selectedFavoritePoints; }
            set
            {
                _selectedFavoritePoints = value;
                RaisePropertyChanged(() => SelectedFavoritePoints);
            }
        }

        /// <summary>
        /// 视图当前选中的集合点
        /// </summary>
        private FavoritePoint _selectedFavoritePoint;
        /// <summary>
        /// On switching away from a point, its change handler is always detached. If it is modified
        /// and still in the collection, a save-or-revert prompt is queued at Loaded priority, so it
        /// appears after the current selection work. Yes saves it. No restores its stored location
        /// and discards its marker, so CreateMarker rebuilds it from the restored coordinates next
        /// time. The new point is subscribed only after Set accepts it, and null is never
        /// subscribed.
        /// </summary>
        public FavoritePoint SelectedFavoritePoint
        {
            get { return _selectedFavoritePoint; }
            set
            {
                var oldPoint = _selectedFavoritePoint;
                if (oldPoint != null && oldPoint != value)
                {
                    oldPoint.PropertyChanged -= _favoritePoint_PropertyChanged;
                    if (oldPoint.IsModified && CollectionViewModel.Collection.Contains(oldPoint))
                    {
                        Application.Current.MainWindow.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
                        {
                            switch (PrireRaMessageBox.Show(string.Format(App.LangMgr.GetResource("favSaveRemind"), oldPoint.Name), App.LangMgr.GetResource("PromptInformation"),
                                PrireraMessageBoxButton.YesNo, PrireraMessageBoxImage.Question))
                            {
                                case MessageBoxResult.Yes:
                                    SaveFavPoint(oldPoint);
                                    oldPoint.IsModified = false;
                                    break;
                                case MessageBoxResult.No:
                                    // Markers.Remove alone takes the icon off the map; the point's
                                    // data is put back by the helper call.
                                    FavoritePointHelper.RecoverLocationByEfEty(oldPoint);
                                    oldPoint.IsModified = false;
                                    Markers.Remove(oldPoint.GMapMarker);
                                    oldPoint.GMapMarker = null;
                                    break;
                                default: //Cancel
                                    break;
                            }
                        }));
                    }
                }

                if (Set(() => SelectedFavoritePoint, ref _selectedFavoritePoint, value))
                {
                    if (_selectedFavoritePoint != null)
                    {
                        _selectedFavoritePoint.PropertyChanged += _favoritePoint_PropertyChanged;
                    }
                }
            }
        }

        #region 集合点列表查询和操作
        /// <summary>
        /// Paged source of the points shown in the list. New points are added to its Collection
        /// only after the server accepts them.
        /// </summary>
        private readonly GetFavouritePointPageListViewModel _collectionViewModel = new GetFavouritePointPageListViewModel();
        public GetFavouritePointPageListViewModel CollectionViewModel => _collectionViewModel;

        /// <summary>
        /// 控制ListBox全选命令
        /// </summary>
        private ICommand _SelectAllFavoritePointsCommand;

        /// <summary>
        /// 增加集合点指令
        /// </summary>
        private ICommand _AddFavoritePointCommand;

        /// <summary>
        /// 删除集合点指令
        /// </summary>
        private ICommand _RemoveFavoritePointCommand;

        /// <summary>
        /// 响应集合点变化
        /// </summary>
        private ICommand _SelectionChangedCommand;

        /// <summary>
        /// 编辑集合点,保存指令
        /// </summary>
        private ICommand _SaveFavpointCommand;

        /// <summary>
        /// 点击集合点名称的时候全选
        /// </summary>
        private ICommand _SelectAllCommand;

        /// <summary>
        /// Session counter for default names. It starts at 0, is shared by the double-click and
        /// centre-add paths, and is incremented before use.
        /// </summary>
        private int _indexCode;

        /// <summary>
        /// Selects every item of the ListBox passed as the command parameter.
        /// </summary>
        public ICommand SelectAllFavoritePointsCommand => _SelectAllFavoritePointsCommand ?? (_SelectAllFavoritePointsCommand = new RelayCommand<ListBox>(listBox =>
        {
            LogHelper.MainLog.Debug("FavPointsViewModel===inside SelectAllFavoritePointsCommand ");
            listBox.SelectAll();
        }));


        public ICommand AddFavoritePointCommand => _AddFavoritePointCommand ?? (_AddFavoritePointCommand = new RelayCommand(AddFavoritePoint));
        public ICommand RemoveFavoritePointCommand => _RemoveFavoritePointCommand ?? (_RemoveFavoritePointCommand = new RelayCommand(RemoveFavoritePoints));
        public ICommand SelectionChangedCommand => _SelectionChangedCommand ?? (_SelectionChangedCommand = new RelayCommand<SelectionChangedEventArgs>(OnSelectionChanged));
        public ICommand SaveFavpointCommand => _SaveFavpointCommand ?? (_SaveFavpointCommand = new RelayCommand(SaveSelectedFavPoint));
        /// <summary>
        /// Same as SelectAllFavoritePointsCommand, but a null ListBox parameter is tolerated.
        /// </summary>
        public ICommand SelectAllCommand => _SelectAllCommand ?? (_SelectAllCommand = new RelayCommand<ListBox>(listBox =>
        {
            LogHelper.MainLog.Debug("FavPointsViewModel===inside SelectAllCommand ");
            listBox?.SelectAll();
        }));

        private async void InitForFavoritePointList()
        {
            // 响应地图选择改变的信号
            MessengerInstance.Register<MainViewTabControlSelectionChangedMvvmMsg>(this, OnMainViewTabControlSelectionChanged);
            // 响应desireTosaveFavwaypoint的命令
            MessengerInstance.Register<DesireToSaveAsFavWaypointMvvmmsg>(this, OnDesireToSaveAsFavWaypoint);
            // Awaited after registration, so messages can arrive before the first page has loaded.
            await CollectionViewModel.RaiseFirstRequestDataAsync();
        }

        private void DisposeForFavoritePointList()
        {
            CollectionViewModel.Dispose();
            MessengerInstance.Unregister(this);
        }

        /// <summary>
        /// 保存集合点
        /// </summary>
        /// <param name="favPoint"></param>
        private async void SaveFavPoint(FavoritePoint favPoint)
        {
            // Fire-and-forget (async void). A null point is ignored. IsModified clears only when
            // the server returns true, so a false reply leaves the point marked for the next
            // prompt with no message.
            if (favPoint != null)
            {
                try
                {
                    if (await SystemEnvir.DataProvider.UpdateFavWayPoint(SystemEnvir.UserName, favPoint))
                    {
                        favPoint.IsModified = false;
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.MainLog.Error(ex);
                    PrireRaMessageBox.Show(App.LangMgr.GetResource("FavoritePointOperateNetWorkError"));
                }
            }
        }

        /// <summary>
        /// Attached only to the current selection. A Name, Latitude or Longitude change marks it
        /// modified. A coordinate or name change also recentres the map on it, converted to GCJ-02,
        /// unless a mouse drag or a fresh double-click creation is in progress.
        /// </summary>
        private void _favoritePoint_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var fav = sender as FavoritePoint;
            if (fav != null && fav == SelectedFavoritePoint)
            {
                if (e.PropertyName == "Name" || e.PropertyName == "Latitude" || e.PropertyName == "Longitude")
                {
                    fav.IsModified = true;
                    if (!_isPressedMarker && !_isBlockMovingMapToPoint)
                    {
                        double lat = fav.Latitude;
                        double lng = fav.Longitude;
                        MyGMapControl.ConverterLatLng(ref lat, ref lng, GpsDataType.WGS84, GpsDataType.GCJ02);
                        MapView.Position = new PointLatLng(lat, lng);
                    }
                }
            }
        }

        private void OnMainViewTabControlSelectionChanged(MainViewTabControlSelectionChangedMvvmMsg msg)
        {
            // MainViewTabControlSelectionChangedMvvmMsg carries the previous tab index, and only
            // the favorite-point tab at 2 is checked.
            if (msg.OldIndex == 2) // 从集合点切到其他页，如果当前选中的集合点修改了没有保存就会弹出提示框
            {
                var point = SelectedFavoritePoint;
                if (point != null && point.IsModified)
                {
                    switch (PrireRaMessageBox.Show(string.Format(App.LangMgr.GetResource("favSaveRemind"), point.Name), App.LangMgr.GetResource("PromptInformation"),
                        PrireraMessageBoxButton.YesNo, PrireraMessageBoxImage.Question))
                    {
                        case MessageBoxResult.Yes:
                            SaveFavPoint(point);
                            break;
                        case MessageBoxResult.No:
                            // Clearing the flag before deselecting keeps the SelectedFavoritePoint
                            // setter from queuing a second prompt for the same point.
                            point.IsModified = false;
                            SelectedFavoritePoint = null;  // 如果不设置为NULL的话，恢复操作就失效
                            FavoritePointHelper.RecoverLocationByEfEty(point);
                            point.IsModified = false;
                            point.GMapMarker = null;  // 如果GMapMarker不为NULL，那么马克图就恢复不了
                            // Reselecting reattaches the change handler that the null assignment
                            // detached.
                            SelectedFavoritePoint = point;
                            break;
                        case MessageBoxResult.Cancel:
                            // Flags the message so its sender can see the switch was interrupted.
                            msg.IsInterrupt = true;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Message coordinates are stored as-is, with no conversion, and a null name becomes an
        /// empty string instead of a counter-based default. Otherwise the flow matches
        /// AddFavoritePoint.
        /// </summary>
        private async void OnDesireToSaveAsFavWaypoint(DesireToSaveAsFavWaypointMvvmmsg msg)
        {
            // 为之后的集合点统一换成卫星坐标系打下代码基础
            var favPoint = new FavoritePoint
            {
                Name = msg.Name ?? string.Empty,
                Latitude = msg.Lat,
                Longitude = msg.Lng,
                Altitude = msg.Alt
            };
            try
            {
                bool ok = await SystemEnvir.DataProvider.AddFavWayPoint(SystemEnvir.UserName, favPoint);
                if (ok)
                {
                    CollectionViewModel.Collection.Add(favPoint);
                    SelectedFavoritePoint = favPoint;
                    LogHelper.MainLog.Debug("FavPointsViewModel===OnDesireToSaveAsFavWaypoint==end");
                }
            }
            catch (Exception ex)
            {
                LogHelper.MainLog.Error(ex);
                PrireRaMessageBox.Show(App.LangMgr.GetResource("FavoritePointOperateNetWorkError"));
            }
        }

        #region 命令回调

        private ICommand _NewTextSubmitedCommand;
        /// <summary>
        /// Rename requests from the list's name editor go to OnNewTextSubmited.
        /// </summary>
        public ICommand NewTextSubmitedCommand => _NewTextSubmitedCommand ?? (_NewTextSubmitedCommand = new RelayCommand<NewNameChangedEventArgs>(OnNewTextSubmited));
        #endregion

        #endregion

        /// <summary>
        /// Centres the map on the copter's converted position and draws or moves its marker. With
        /// no copter selected, only a prompt is shown.
        /// </summary>
        private void LocateDrone()
        {
            LogHelper.MainLog.Debug("FavPointsViewModel===inside LocateDroneCommand ");
            if (SelectedCopter != null)
            {
                double lat = SelectedCopter.Latitude;
                double lng = SelectedCopter.Longitude;
                MyGMapControl.ConverterLatLng(ref lat, ref lng, GpsDataType.WGS84, GpsDataType.GCJ02);
                MapView.Position = new PointLatLng(lat, lng);
                AddCopterPoint();
            }
            else
            {
                PrireRaMessageBox.Show(App.LangMgr.GetResource("noConnectCopterPrompt"));
            }
        }

        /// <summary>
        /// Creates a point at the current map centre with a default altitude of 50. Unlike the
        /// double-click path, selection is not blocked from moving the map.
        /// </summary>
        private async void AddFavoritePoint()
        {
            LogHelper.MainLog.Debug("FavPointsViewModel===inside AddFavoritePointCommand ");
            double lat = MapView.Position.Lat;
            double lng = MapView.Position.Lng;
            // 这里的Map.Position 是Gcj02
            MyGMapControl.ConverterLatLng(ref lat, ref lng, GpsDataType.GCJ02, GpsDataType.WGS84);
            // Converting back to WGS84 keeps the stored point in the same system as every other
            // saved point.
            var favPoint = new FavoritePoint
            {
                Name = string.Format("{0}{1}", App.LangMgr.GetResource("newfavpoint"), ++_indexCode),
                Latitude = lat,
                Longitude = lng,
                Altitude = 50 //默认高度50
            };
            try
            {
                bool ok = await SystemEnvir.DataProvider.AddFavWayPoint(SystemEnvir.UserName, favPoint);
                if (ok)
                {
                    CollectionViewModel.Collection.Add(favPoint);
                    SelectedFavoritePoint = favPoint;
                    LogHelper.MainLog.Debug("FavPointsViewModel===OnDesireToSaveAsFavWaypoint==end");
                }
            }
            catch (Exception ex)
            {
                LogHelper.MainLog.Error(ex);
                PrireRaMessageBox.Show(App.LangMgr.GetResource("FavoritePointOperateNetWorkError"));
            }
        }

        private async void RemoveFavoritePoints()
        {
            LogHelper.MainLog.Debug("FavPointsViewModel===inside RemoveFavoritePointCommand");
            // 按下删除按钮响应，先弹出提示窗口
            if (SelectedFavoritePoints != null && SelectedFavoritePoints.Count > 0)
            {
                // 询问用户是否要删除
                if (PrireRaMessageBox.Show(App.LangMgr.GetResource("DeleteListQuestioning"),
                    App.LangMgr.GetResource("PromptInformation"),
                    PrireraMessageBoxButton.YesNo, PrireraMessageBoxImage.Question) != MessageBoxResult.Yes)
                {
                    return; //用户选择取消，直接退出
                }
                // The selection is copied first, because SelectedFavoritePoints is the ListBox's
                // live SelectedItems and the loop below removes items from the collection it
                // reflects.
                var points = new List<FavoritePoint>();
                foreach (FavoritePoint point in SelectedFavoritePoints)
                {
                    points.Add(point);
                    point.IsModified = false;  // 删除的时候，把这个点修改标志位设为假，防止切换到其他按钮的时候弹窗
                }
                try
                {
                    // API删除收藏点
                    bool ok = await SystemEnvir.DataProvider.DeleteFavWaypoints(
                        SystemEnvir.UserName, points);
                    if (ok)
                    {
                        foreach (var point in points)
                        {
                            // 从Markers和Collection删除
                            DeleteMarker(point.GMapMarker);
                            CollectionViewModel.Collection.Remove(point);
                            point.Dispose();
                        }
                    }
                    // Selection is cleared even when the server returns false. Because IsModified
                    // was already cleared, no save prompt is queued.
                    SelectedFavoritePoint = null;
                    LogHelper.MainLog.Debug("FavPointsViewModel===RemoveFavoritePointCommand ok");
                }
                catch (Exception ex)
                {
                    LogHelper.MainLog.Error(ex);
                    PrireRaMessageBox.Show(App.LangMgr.GetResource("FavoritePointOperateNetWorkError"));
                }
            }
            else
            {
                PrireRaMessageBox.Show(App.LangMgr.GetResource("noChooseFaverateList"),
                    string.Empty, PrireraMessageBoxButton.Close);
            }
        }

        /// <summary>
        /// Only selected points have markers on the map: removed items lose theirs, and added items
        /// get one built on first use, then attached. For example, selecting A and then
        /// ctrl-clicking B gives AddedItems {B} and a count of 2, so the map zooms to fit. A single
        /// selection just recentres on its marker.
        /// </summary>
        private void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            LogHelper.MainLog.Debug("FavPointsViewModel===inside SelectionChangedCommand ");
            // 当有多个集合点被选中时
            var listbox = e.Source as ListBox;
            SelectedFavoritePoints = listbox?.SelectedItems;
            foreach (FavoritePoint item in e.RemovedItems)
            {
                DeleteMarker(item.GMapMarker);
            }
            foreach (FavoritePoint item in e.AddedItems)
            {
                if (item.GMapMarker == null)
                {
                    item.GMapMarker = CreateMarker(item);
                }
                AddMarker(item.GMapMarker);
            }
            // Reads the live SelectedItems, which already reflects this change.
            if (SelectedFavoritePoints.Count > 1)
            {
                MapView.ZoomAndCenterMarkers(1);
            }
            else if (SelectedFavoritePoint != null && !_isBlockMovingMapToPoint)
            {
                MapView.Position = SelectedFavoritePoint.GMapMarker.Position;
            }
        }

        private void SaveSelectedFavPoint()
        {
            LogHelper.MainLog.Debug("FavPointsViewModel===inside SaveFavpointCommand ");
            FavoritePoint point = SelectedFavoritePoint;
            // SaveFavPoint ignores a null selection, so the command is harmless with nothing
            // selected.
            SaveFavPoint(point);
        }

        private async void OnNewTextSubmited(NewNameChangedEventArgs e)
        {
            LogHelper.MainLog.Debug("FavPointsViewModel===inside NewTextSubmitedCommand");
            // Unchanged or empty names are ignored. The new name is applied first and put back if
            // the server returns false or throws, so the list never keeps a name the server lacks.
            if (e.NewName != e.OldName && !string.IsNullOrEmpty(e.NewName))
            {
                // Setting Name also runs _favoritePoint_PropertyChanged on the selected point,
                // which marks it modified.
                SelectedFavoritePoint.Name = e.NewName.ToString();
                try
                {
                    bool ok = await SystemEnvir.DataProvider.UpdateFavWayPoint(
                        SystemEnvir.UserName, SelectedFavoritePoint);
                    if (!ok)
                    {
                        SelectedFavoritePoint.Name = e.OldName.ToString();
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.MainLog.Error(ex);
                    SelectedFavoritePoint.Name = e.OldName.ToString();
                    PrireRaMessageBox.Show(App.LangMgr.GetResource("FavoritePointOperateNetWorkError"));
                }
            }
        }

        #endregion
    }
}
