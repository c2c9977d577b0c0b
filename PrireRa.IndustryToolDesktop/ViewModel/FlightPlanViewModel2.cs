using PrireRa.Copters;
using PrireRa.Geography;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.Views;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using GMap.NET;
using GMap.NET.WindowsPresentation;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    public partial class FlightPlanViewModel2 : MapAndCopterRefViewModelBase2
    {
        #region Field and Property

        public bool _SelectedWayLineView;
        public bool _SelectedFavoriteWayPointView;
        public bool _SelectedMissionView;

        private ICommand _SelectedWayLineViewCommand;
        private ICommand _SelectedFavoriteViewCommand;
        private ICommand _SelectedMissionViewCommand;

        public bool SelectedWayLineView
        {
            get { return _SelectedWayLineView; }
            set { Set(() => this.SelectedWayLineView, ref _SelectedWayLineView, value); }
        }
        public bool SelectedFavoriteWayPointView
        {
            get { return _SelectedFavoriteWayPointView; }
            set { Set(() => this.SelectedFavoriteWayPointView, ref _SelectedFavoriteWayPointView, value); }
        }
        public bool SelectedMissionView
        {
            get { return _SelectedMissionView; }
            set { Set(() => this.SelectedMissionView, ref _SelectedMissionView, value); }
        }

        public ICommand SelectedWayLineViewCommand
        {
            get { return _SelectedWayLineViewCommand ?? (_SelectedWayLineViewCommand = new RelayCommand<FrameworkElement>(SelectedWayLineViewMethod)); }
        }
        public ICommand SelectedFavoriteViewCommand
        {
            get { return _SelectedFavoriteViewCommand ?? (_SelectedFavoriteViewCommand = new RelayCommand<FrameworkElement>(SelectedFavoriteViewMethod)); }
        }
        public ICommand SelectedMissionViewCommand
        {
            get { return _SelectedMissionViewCommand ?? (_SelectedMissionViewCommand = new RelayCommand<FrameworkElement>(SelectedMissionViewMethod)); }
        }

        #region Favoritepoint

        private IList _SelectedFavoritePoints;
        private FavoritePoint _SelectedFavoritePoint;

        bool _isBlockMovingMapToPoint = false;

        private readonly GetFavouritePointPageListViewModel _favoriteCollectionViewModel;
        //模态窗口遮罩层是否显示
        private bool _IsOpenPopup;

        //模态窗口在容器中定位时，相对定位的元素
        private UIElement _PopupPlacementTarget;

        private ICommand _SelectAllFavoritePointsCommand;

        /// <summary>
        /// 是否选中收藏的点
        /// </summary>
        public IList SelectedFavoritePoints
        {
            get { return _SelectedFavoritePoints; }
            set
            {
                _SelectedFavoritePoints = value;
                RaisePropertyChanged(nameof(SelectedFavoritePoints));
            }
        }

        /// <summary>
        /// 模态窗口遮罩层是否显示，false显示，true隐藏
        /// </summary>
        public bool IsOpenPopup
        {
            get => _IsOpenPopup;
            set
            {
                Set(() => IsOpenPopup, ref _IsOpenPopup, value);

                if (!IsOpenPopup && SelectedFavoritePoint != null && SelectedFavoritePoint.IsModified)
                {
                    ShowIsSavePointView(SelectedFavoritePoint);
                }
                if (!IsOpenPopup)
                {
                    SelectedFavoritePoint = null;
                }
            }
        }

        /// <summary>
        /// 模态窗口在容器中定位时，相对定位的元素
        /// </summary>
        public UIElement PopupPlacementTarget
        {
            get => _PopupPlacementTarget;
            set => Set(() => PopupPlacementTarget, ref _PopupPlacementTarget, value);
        }

        /// <summary>
        /// 选中的收藏点
        /// </summary>
        public FavoritePoint SelectedFavoritePoint
        {
            get => _SelectedFavoritePoint;
            set
            {
                var originalValue = _SelectedFavoritePoint;

                if (originalValue != null && originalValue != value && value != null)
                {
                    originalValue.PropertyChanged -= _favoritePoint_PropertyChanged;

                    if (originalValue.IsModified == true && FavoriteCollectionViewModel.Collection.Contains(originalValue))
                    {
                        ShowIsSavePointView(originalValue);
                    }

                }

                _tempPoint = value;

                if (Set(() => this.SelectedFavoritePoint, ref _SelectedFavoritePoint, value) && _SelectedFavoritePoint != null)
                {
                    _SelectedFavoritePoint.PropertyChanged += _favoritePoint_PropertyChanged;
                }
            }
        }


        /// <summary>
        /// 收藏点列表视图模型
        /// </summary>
        public GetFavouritePointPageListViewModel FavoriteCollectionViewModel
        {
            get { return _favoriteCollectionViewModel; }
        }

        /// <summary>
        /// 全选clicked command
        /// </summary>
        public ICommand SelectAllFavoritePointsCommand
        {
            get
            {
                return _SelectAllFavoritePointsCommand ??
                       (_SelectAllFavoritePointsCommand = new RelayCommand<ListBox>(p => p.SelectAll()));
            }
        }
        #endregion

        #region 全局模态控件列表操作


        //关闭全局模态容器command

        private ICommand _CloseCommand;
        public ICommand CloseCommand
        {
            get
            {
                return _CloseCommand ?? (_CloseCommand = new RelayCommand<FrameworkElement>(CloseCommonModel));
            }
        }
        private ICommand _AddFavoritePointToMissionCommand;

        /// <summary>
        /// 把收藏点添加到航线上
        /// </summary>
        public ICommand AddFavoritePointToMissionCommand
        {
            get { return _AddFavoritePointToMissionCommand ?? (_AddFavoritePointToMissionCommand = new RelayCommand(AddFavoritePointToMission)); }

        }

        private ICommand _SaveFavoritePointChangeCommand;

        /// <summary>
        /// 保存对航点信息的修改
        /// </summary>
        public ICommand SaveFavoritePointChangeCommand
        {
            get { return _SaveFavoritePointChangeCommand ?? (_SaveFavoritePointChangeCommand = new RelayCommand(SaveFavoritePointChanged)); }
        }

        private ICommand _CancelFavoritePointChangeCommand;

        /// <summary>
        /// 取消对航点信息的修改
        /// </summary>
        public ICommand CancelFavoritePointChangeCommand
        {
            get { return _CancelFavoritePointChangeCommand ?? (_CancelFavoritePointChangeCommand = new RelayCommand(CancelFavoritePointChanged)); }
        }

        #endregion

        #region 收藏夹
        //收藏点集合添加
        private ICommand _AddFavoritePointCommand;
        public ICommand AddFavoritePointCommand => _AddFavoritePointCommand ?? (_AddFavoritePointCommand = new RelayCommand(AddFavoritePoint));

        //收藏集合删除
        private ICommand _RemoveFavoritePointCommand;
        public ICommand RemoveFavoritePointCommand => _RemoveFavoritePointCommand ?? (_RemoveFavoritePointCommand = new RelayCommand(DeleteFavoritePoint));

        /// <summary>
        /// ListviewSelectedChange
        /// </summary>        
        private ICommand _FavSelectionChangedCommand;
        public ICommand FavSelectionChangedCommand => _FavSelectionChangedCommand ?? (_FavSelectionChangedCommand = new RelayCommand<SelectionChangedEventArgs>(SelectedFavChanged));

        //保存点航点command
        private ICommand _SaveFavpointCommand;

        public ICommand SaveFavpointCommand => _SaveFavpointCommand ?? (_SaveFavpointCommand = new RelayCommand(SaveFavoritepointList));

        /// <summary>
        /// favselectall
        /// </summary>
        private ICommand _FavSelectAllCommand;
        public ICommand FavSelectAllCommand => _FavSelectAllCommand ?? (_FavSelectAllCommand = new RelayCommand<ListBox>(p => p.SelectAll()));

        /// <summary>
        /// 收藏点列表中的名字更改
        /// </summary>
        private ICommand _FavNewTextSubmitedCommand;
        public ICommand FavNewTextSubmitedCommand => _FavNewTextSubmitedCommand ?? (_FavNewTextSubmitedCommand = new RelayCommand<NewNameChangedEventArgs>(UpdateFavoritePointName));

        void InitForFavoritePointList()
        {
            _ = _favoriteCollectionViewModel.RaiseFirstRequestDataAsync();
        }

        /// <summary>
        /// 取消操作收藏点时对列表的处理
        /// </summary>
        void DisposeForFavoritePointList()
        {
            FavoriteCollectionViewModel.Dispose();
            MessengerInstance.Unregister(this);
        }


        void ShowIsSavePointView(FavoritePoint point)
        {
            Application.Current.MainWindow.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, (Action)(() =>
            {
                PopupPlacementTarget = Application.Current.MainWindow;
                SavePointView savePointView = new SavePointView(point);
                savePointView.TopSaveButtonGrid.Visibility = Visibility.Hidden;
                Helpers.TextBoxGotFocusRegisterHelper.RegitsterTextBoxGotFocuseEvent(savePointView);

                UIElement mapView = Application.Current.MainWindow.FindName("MapView") as UIElement;
                if (mapView != null)
                {
                    Point point1 = mapView.TranslatePoint(new Point(0, 0), Application.Current.MainWindow);
                    savePointView.Canvas.SetValue(Canvas.LeftProperty, point1.X);
                    savePointView.Canvas.SetValue(Canvas.TopProperty, point1.Y - 5);
                    savePointView.Height = mapView.RenderSize.Height + 5;
                    savePointView.Width = mapView.RenderSize.Width;
                }

                savePointView.VerticalContentAlignment = VerticalAlignment.Top;

                PopupShadowGrid.Children.Add(savePointView);
            }));
        }

        /// <summary>
        /// 当前属性变化事件接收
        /// </summary>
        FavoritePoint _tempPoint = null;
        void _favoritePoint_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var fp = sender as FavoritePoint;
            if (fp != null && fp == SelectedFavoritePoint)
            {
                if (e.PropertyName == FavoritePoint.Latitude_PropertyName || e.PropertyName == FavoritePoint.Longitude_PropertyName || e.PropertyName == FavoritePoint.Altitude_PropertyName)
                {
                    fp.IsModified = true;
                    if (e.PropertyName == FavoritePoint.Altitude_PropertyName)
                    {
                        fp.IsAltitudeChanged = true;
                    }
                    else
                    {
                        fp.IsLocationChanged = true;
                    }

                    //_isBlockMovingMapToPoint标识是否阻止暗处被修改时地图移动到另一个点
                    if (!_isPressedMarker && !_isBlockMovingMapToPoint)
                    {
                        double latitude = fp.Latitude;
                        double longitude = fp.Longitude;
                        MyGMapControl.ConverterLatLng(ref latitude, ref longitude, GpsDataType.WGS84, GpsDataType.GCJ02);

                        MapView.Position = new PointLatLng(latitude, longitude);
                    }

                }
            }
        }
        #endregion

        #region post message

        #endregion

        #region base overrides

        public static bool IsAllowedMissionMovingOrDoubleClickAdding { get; set; }

        protected override void MapViewLoaded()
        {
            if (!ReadDefaultMapPositionFromConfig("FlightPlanView"))
                LocatePeopleCommand.Execute(null);

            base.MapViewLoaded();
            AddOrUpdateVirtualTakeoffPoint();
        }

        void AddOrUpdateVirtualTakeoffPoint()
        {
            double lat, lng;
            if (SelectedCopter != null)
            {
                lat = SelectedCopter.Latitude;
                lng = SelectedCopter.Longitude;
                MyGMapControl.ConverterLatLng(ref lat, ref lng,
                    GpsDataType.WGS84, GpsDataType.GCJ02);
            }
            else
            {
                lat = MapView.Position.Lat;
                lng = MapView.Position.Lng;
            }

            Binding isCenterSelectedOrCopterSelectedVivibilityBinding = null;
            if (VirtualTakeoffMarker == null)
            {
                var virtualTakeoff = new MarkOfHomeDesired();

                isCenterSelectedOrCopterSelectedVivibilityBinding =
                    new Binding(nameof(EnabledSelectedCopterChecked))
                    {
                        Source = this,
                        Converter = new Converters.BooleanToVisibilityConverter()
                    };
                virtualTakeoff.SetBinding(UIElement.VisibilityProperty, isCenterSelectedOrCopterSelectedVivibilityBinding);

                Point offset = new Point(-virtualTakeoff.Width / 2, -virtualTakeoff.Height);

                VirtualTakeoffMarker = new GMapMarker(new PointLatLng(lat, lng))
                {
                    Shape = virtualTakeoff,
                    Offset = offset
                };
                virtualTakeoff.Tag = VirtualTakeoffMarker;

                Markers.Add(VirtualTakeoffMarker);
                virtualTakeoff.MouseLeftButtonDown += DesiredTakeoffHomeMarkerShape_MouseLeftButtonDown;
                virtualTakeoff.MouseMove += DesiredTakeoffHomeMarker_MouseMove;
                virtualTakeoff.MouseLeftButtonUp += DesiredTakeoffHomeMarker_MouseLeftButtonUp;
                virtualTakeoff.TouchDown += DesiredTakeoffHomeMarker_TouchDown;
                virtualTakeoff.TouchMove += DesiredTakeoffHomeMarker_TouchMove;
                virtualTakeoff.PreviewStylusDown += DesiredTakeoffHomeMarker_StylusDown;
                virtualTakeoff.TouchUp += DesiredTakeoffHomeMarker_TouchUp;
            }
            else
            {
                VirtualTakeoffMarker.Position = new PointLatLng(lat, lng);
            }

            if (RouteForVirtualTakeoff == null)
            {
                RouteForVirtualTakeoff = new GMapRoute(new[] { VirtualTakeoffMarker.Position, VirtualTakeoffMarker.Position });
                Markers.Add(RouteForVirtualTakeoff);

                var shape = RouteForVirtualTakeoff.Shape as Path;
                if (shape != null)
                {
                    shape.Effect = null;
                    shape.StrokeThickness = 2;
                    shape.Stroke = new SolidColorBrush(Color.FromRgb(0xFF, 0x97, 0x00));
                    shape.StrokeDashArray = new DoubleCollection(new[] { 3.0, 4.0 });

                    if (isCenterSelectedOrCopterSelectedVivibilityBinding != null)
                    {
                        shape.SetBinding(UIElement.VisibilityProperty, isCenterSelectedOrCopterSelectedVivibilityBinding);
                    }
                }
            }
            else
            {
                RouteForVirtualTakeoff.Points[0] = VirtualTakeoffMarker.Position;
                RouteForVirtualTakeoff.RegenerateShape(RouteForVirtualTakeoff.Map);
            }
        }

        void ResetVirtualTakeoffPoint()
        {
            if (VirtualTakeoffMarker != null)
            {
                double lat, lng;
                if (SelectedCopter != null)
                {
                    lat = SelectedCopter.Latitude;
                    lng = SelectedCopter.Longitude;
                    MyGMapControl.ConverterLatLng(ref lat, ref lng,
                        GpsDataType.WGS84, GpsDataType.GCJ02);
                }
                else
                {
                    lat = MapView.Position.Lat;
                    lng = MapView.Position.Lng;
                }

                VirtualTakeoffMarker.Position = new PointLatLng(lat, lng);
            }

            if (RouteForVirtualTakeoff != null)
            {
                RouteForVirtualTakeoff.Points[0] = VirtualTakeoffMarker.Position;
                RouteForVirtualTakeoff.Points[1] = VirtualTakeoffMarker.Position;
                RouteForVirtualTakeoff.RegenerateShape(RouteForVirtualTakeoff.Map);
            }
        }

        #endregion

        #region On Map interaction

        private ICommand _LocateDroneCommand;
        public ICommand LocateDroneCommand
        {
            get
            {
                return _LocateDroneCommand ?? (_LocateDroneCommand = new RelayCommand(delegate
                {
                    if (SelectedCopter == null)
                    {
                        CopterNotPresentBrush();
                        return;
                    }

                    PositionMoveToCenter();
                }));
            }
        }

        private ICommand _EnabledSelectedCopterOrNotCommand;
        public ICommand EnabledSelectedCopterOrNotCommand
        {
            get
            {
                return _EnabledSelectedCopterOrNotCommand ?? (_EnabledSelectedCopterOrNotCommand = new RelayCommand(delegate
                {
                    if (SelectedCopter == null && EnabledSelectedCopterChecked)
                    {
                        CopterNotPresentBrush();
                        return;
                    }

                    if (SelectedCopter != null)
                    {
                        PositionMoveToCenter();
                    }
                }));
            }
        }
        #endregion

        #region IsCenterChecked
        private bool _EnabledSelectedCopterChecked;

        /// <summary>
        /// 模拟器选中的标志
        /// </summary>
        public bool EnabledSelectedCopterChecked
        {
            get { return _EnabledSelectedCopterChecked; }
            set
            {
                Set(() => this.EnabledSelectedCopterChecked, ref _EnabledSelectedCopterChecked, value);

                //按钮click动作
                EnabledSelectedCopterOrNotCommand.Execute(null);
            }
        }

        #endregion

        #region ComboBox
        PrireRa.Copters.PrireRaCopterType _AccordingCopterType;
        private readonly List<PrireRa.Copters.PrireRaCopterType> ehangcopterTypeCollection =
                     new List<PrireRa.Copters.PrireRaCopterType>() { PrireRa.Copters.PrireRaCopterType.Ghost, PrireRa.Copters.PrireRaCopterType.Bat };

        #endregion

        #region 命令编辑航线数据

        private XiAnGMapPolygon _SelectedXiAnArea;
        public XiAnGMapPolygon SelectedXiAnArea
        {
            get { return _SelectedXiAnArea; }
            set
            {
                if (Set(() => this.SelectedXiAnArea, ref _SelectedXiAnArea, value) && _SelectedXiAnArea != null)
                {
                    MapView.ZoomAndCenterMarkers(_SelectedXiAnArea.ZIndex);
                    MapView.Zoom = 15;
                }
            }
        }

        #region 模拟器起始点

        private GMapMarker _VirtualTakeoffMarker;
        public GMapMarker VirtualTakeoffMarker
        {
            get { return _VirtualTakeoffMarker; }
            set
            {
                Set(() => this.VirtualTakeoffMarker, ref _VirtualTakeoffMarker, value);
            }
        }

        private GMapRoute _RouteForVirtualTakeoff;
        public GMapRoute RouteForVirtualTakeoff
        {
            get { return _RouteForVirtualTakeoff; }
            set { Set(() => this.RouteForVirtualTakeoff, ref _RouteForVirtualTakeoff, value); }
        }
        #endregion

        #endregion

        #region Of Specialty

        /// <summary>
        /// via command param, per mission control reference
        /// </summary>
        private IMissionOnMap _SelectedMissionEx;

        private bool _IsAccessingDB;

        #endregion

        #region 航路( 航路点 ).  线 + 点)


        GetWayLinePagedListViewModel _WayLineCollectionViewModel;
        private readonly int countForLoadWayLineListView;
        #endregion

        #region 航点 ( 航点 ). 铁塔

        private bool _ImportPoint;
        private bool _HasFavPointToSelect;

        private readonly List<ComboBoxViewModel> uavstatusCollection =
               new List<ComboBoxViewModel>()
            {
#if AERIAL_SURVEY_ACTIONS // another version's list: Rs and AerialSurveyAction are in no file; InitForMissionProperty fills the list
                new ComboBoxViewModel(Rs.Str__MoveTo, AerialSurveyAction.goto_wayPoint),
                 new ComboBoxViewModel(Rs.Str_RotationYawAngle, AerialSurveyAction.rotationYawAngle_),
                    new ComboBoxViewModel(Rs.Str__OldSetWorkMode, AerialSurveyAction.WorkMode_),
                new ComboBoxViewModel(Rs.Str__Delay, AerialSurveyAction.delay_),
                new ComboBoxViewModel(Rs.Str__Delayuntil, AerialSurveyAction.delay_until_),
                new ComboBoxViewModel(Rs.Str_Speed, AerialSurveyAction.setSpeed_)
#endif
            };

        private readonly GetFavouritePointPageListViewModel _importFavoriteCollectionViewModel;

        #region 收藏

        private ICommand _ImportFavoritePointsCommand;
        private ICommand _CloseImportFavoritePointsCommand;
        #endregion

        #region listviewhandle

        /// <summary> 列表开始
        /// 列表对应切换事件
        /// </summary>
        private ICommand _SelectedFavorotePointChangedCommand;

        /// <summary>
        /// 列表中的航点名字更改
        /// </summary>
        private ICommand _NewTextSubmitedCommand;

        #endregion

        #region 航线和航点的导入与导出

        private ICommand _ExportWaylineAsFileCommand;
        private ICommand _ImportWaylineFromFileCommand;

        private IList _SelectedWayLines;
        private WayLine _SelectedWayLine;

        private int _indexCode;

        private bool _IsShowMissionBeyondMax;
        #endregion

        #endregion

        #region 添加轨迹

        private ICommand _AddMissionCommand;
        private ICommand _DeleteMissionCommand;

        #endregion

        #region 航线数据前画的一个icon

        private bool _isPressedMarker;
        private bool _isTouchedMarker;
        private Point _deltaPoint;

        #endregion

        private ICommand _MouseDownOrTouchDownCommand;

        private ICommand _AddSurveyMissionCommand;

        #endregion
        #region 航点上面的命令集合

        private ICommand _AddWayLineCommand;

        private ICommand _RemoveWayLineCommand;

        private ICommand _SelectAllWayLinesCommand;

        private ICommand _SelectionChangedCommand;

        private ICommand _SaveWayLineBtnCommand;

        private ICommand _SelectAllCommand;

        #endregion
    }
}
