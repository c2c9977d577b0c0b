using PrireRa.CommercialServices.Models;
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Actions;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Managers;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.Views;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using GMap.NET;
using GMap.NET.WindowsPresentation;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    public partial class FlightPlanViewModel2 : MapAndCopterRefViewModelBase2
    {
        public IMissionOnMap SelectedMissionEx
        {
            get { return _SelectedMissionEx; }
            set
            {
                var oldSelectedMissionEx = _SelectedMissionEx;
                if (Set(nameof(SelectedMissionEx), ref _SelectedMissionEx, value))
                {
                    if (oldSelectedMissionEx != null)
                    {
                        oldSelectedMissionEx.IsSelected = false;
                    }
                    if (_SelectedMissionEx != null)
                    {
                        _SelectedMissionEx.IsSelected = true;
                    }
                }
            }
        }

        public PrireRaCopterType AccordingCopterType
        {
            get => _AccordingCopterType;
            set
            {
                if (Set(nameof(AccordingCopterType), ref _AccordingCopterType, value))
                {
                    UpdateStretchAndTimespanByVirtualTakeoff(this.SelectedWayLine);
                }
            }
        }

        public List<PrireRaCopterType> AvailodCopterTypes { get => ehangcopterTypeCollection; }

        public ICommand AddMissionCommand => _AddMissionCommand ?? (_AddMissionCommand = new RelayCommand(() =>
        {
            if (this.IsPrintView) return;
            var newMission = InsertIncreasedLatLngMissionEx(this.MapView.Position);
            if (newMission != null)
            {
                SelectedMissionEx = newMission;
            }
        }));

        public ICommand DeleteMissionCommand => _DeleteMissionCommand ?? (_DeleteMissionCommand = new RelayCommand(() =>
        {
            if (this.IsPrintView) return;
            OnDeleteMissionExInParallelCommand();
        }));

        private MissionEx InsertIncreasedLatLngMissionEx(PointLatLng position)
        {
            if (SelectedWayLine != null)
            {
                if (InterruptIfWpCountOverMaxLimited(1))
                {
                    IsShowMissionBeyondMax = true;
                    Task.Delay(1000).ContinueWith((t) =>
                    { //hide
                        return IsShowMissionBeyondMax = false;
                    });
                    return null;
                }
                ObservableCollection<IMissionOnMap> subItems = SelectedWayLine.SubItems;
                if (SelectedMissionEx is MissionEx selectedMissionEx0 && selectedMissionEx0.GMapMarker != null && position == selectedMissionEx0.GMapMarker.Position)
                {
                    position.Lat = position.Lat + 0.00004;
                    position.Lng = position.Lng + 0.00004;
                }
                var newMarker = CreateMarker(position);
                newMarker.MissionEx.Name = string.Empty;
                if (SelectedMissionEx is MissionEx selectedMissionEx)
                {
                    newMarker.MissionEx.Altitude = selectedMissionEx.Altitude;
                    if (newMarker.MissionEx.Altitude <= 0) newMarker.MissionEx.Altitude = 20;
                    int insertIndex = subItems.IndexOf(SelectedMissionEx);
                    subItems.Insert(insertIndex + 1, newMarker.MissionEx);
                }
                else
                {
                    if (subItems.LastOrDefault() is MissionEx missionEx && missionEx.Action is GoToAction)
                    {
                        newMarker.MissionEx.Altitude = missionEx.Altitude;
                    }
                    subItems.Add(newMarker.MissionEx);
                }
                SelectedWayLine.IsModified = true;
                return newMarker.MissionEx;
            }
            PrireRaMessageBox.Show(App.LangMgr.GetResource("RT_SelectRouteFirst"), "", PrireraMessageBoxButton.Close, PrireraMessageBoxImage.Information);
            return null;
        }

        /// <summary>
        /// 这事件代替 MouseDoubleClickCommand 用来实现 在航线上创建任务
        /// 这是因为触屏下，MouseDoubleClickCommand 经常有问题，不横到事件
        /// 左击（就是双击第二下）增加新任务
        /// </summary>
        public ICommand MouseDownOrTouchDownCommand => _MouseDownOrTouchDownCommand ?? (_MouseDownOrTouchDownCommand = new RelayCommand<object>((e) =>
        {
            if (this.IsPrintView) return;

            var newMission = InsertIncreasedLatLngMissionEx(this.MapView.Position);
            if (newMission != null)
            {
                SelectedMissionEx = newMission;
            }
        }));
        public ICommand AddSurveyMissionCommand => _AddSurveyMissionCommand ?? (_AddSurveyMissionCommand = new RelayCommand(() =>
        {
#if SURVEY_MISSION // another version's survey item (SurveyMission is in no file): the survey grid of OnInsertSurveyCommand instead
            var newMission = InsertIncreasedLatLngMissionEx(this.MapView.Position);
            if (newMission != null)
            {
                var m2 = new MissionEx(new SurveyMission(this.MapView.Position.Lat, this.MapView.Position.Lng, 60, 10 * 4,  zigzag: true));
                InsertIncreasedLatLngMissionEx(plot: m2, index: SelectedWayLine.SubItems.IndexOf(SelectedMissionEx), selectMission: true);
            }
#else
            OnInsertSurveyCommand();
#endif
        }));


        protected override void OnMapView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            base.OnMapView_PreviewKeyDown(sender, e);
            if (e.Key == Key.Delete)
            {
                DeleteMissionCommand.Execute(null);

            }
        }

        #region InitFavouritePoints
        public bool ImportPoint
        {
            get => _ImportPoint;
            set => Set(nameof(ImportPoint), ref _ImportPoint, value);
        }

        public List<ComboBoxViewModel> ActionTypesForAction { get => uavstatusCollection; }

        public bool HasFavPointToSelect
        {
            get => _HasFavPointToSelect;
            set => Set(nameof(HasFavPointToSelect), ref _HasFavPointToSelect, value);
        }

        public GetFavouritePointPageListViewModel CollectionViewModelForWaypoints { get => _importFavoriteCollectionViewModel; }

        public ICommand ImportFavoritePointsCommand => _ImportFavoritePointsCommand ?? (_ImportFavoritePointsCommand = new RelayCommand(() =>
        {
            ImportPoint = true;
        }));

        public ICommand CloseImportFavoritePointsCommand => _CloseImportFavoritePointsCommand ?? (_CloseImportFavoritePointsCommand = new RelayCommand(() =>
        {
            ImportPoint = false;
        }));

        public ICommand SelectedFavorotePointChangedCommand => _SelectedFavorotePointChangedCommand ?? (_SelectedFavorotePointChangedCommand = new RelayCommand<FavoritePoint>((p) =>
        {
            //increase and select new one
            var newMissionEx = InsertIncreasedLatLngMissionEx(new PointLatLng(p.Latitude, p.Longitude));
            if (newMissionEx != null)
            {
                newMissionEx.Altitude = p.Altitude;
                newMissionEx.Name = p.Name;
                return;
            }
        }));


        public ICommand NewTextSubmitedCommand => _NewTextSubmitedCommand ?? (_NewTextSubmitedCommand = new RelayCommand<NewNameChangedEventArgs>((e)=> { e.Handled = true; }));

        public ICommand ExportWaylineAsFileCommand => _ExportWaylineAsFileCommand ?? (_ExportWaylineAsFileCommand = new RelayCommand(() =>
        {
#if WINDOWS_API_CODE_PACK // another version's .ehw export (WindowsAPICodePack dialogs, not served; MissionIO, NamingRuler, Define are in no file): OnExport instead
            if (SelectedWayLine == null)
            {
                PrireRaMessageBox.Show(App.LangMgr.GetResource("RT_NoRouteToBeExported"));
                return;
            }
            this.ViewModelMaster.IsNotClickable = true;
            Task.Run(() =>
            {
                //本地不保存当前进度
                SelectedWayLine.MapCenter = new PointLatLng(0, 0);

                var fileName = SelectedWayLine.Name + NamingRuler.tax;

                RunOnUIThread(() =>
                {
                    CommonOpenFileDialog fileDialog = new CommonOpenFileDialog
                    {
                        NavigateToShortcut = true,//显示快捷访问
                        AllowNonFileSystemItems = false,//禁止选择非文件系统的项目
                        EnsureFileExists = false,
                        DefaultFileName = fileName,//默认文件名
                        DefaultDirectory = Define.ROUTE_DATA_DIR,//默认文件夹
                        Filters =
                    {
                        new CommonFileDialogFilter(App.LangMgr.GetResource("RT_RouteFile"), NamingRuler.WAYLINE_FILE_SUFFIX),
                    },
                        Title = App.LangMgr.GetResource("IT_ExportPath")
                    };
                    CommonFileDialogResult result = fileDialog.ShowDialog(Application.Current.MainWindow);
                    if (result == CommonFileDialogResult.Ok)
                    {
                        string file = fileDialog.FileName;
                        try
                        {
                            SelectedWayLine.ExportToEhw(file, null, true);
                            PrireRaMessageBox.Show(App.LangMgr.GetResource("RT_ExportSuccess"),
                                App.LangMgr.GetResource("IT_SucessfulTip"), PrireraMessageBoxButton.OK,
                                PrireraMessageBoxImage.Information);
                        }
                        catch
                        {
                            PrireRaMessageBox.Show(App.LangMgr.GetResource("RT_ExportError"));
                        }
                    }
                }, true);
                this.ViewModelMaster.IsNotClickable = false;
            });
#else
            OnExport();
#endif
        }));

        public ICommand ImportWaylineFromFileCommand => _ImportWaylineFromFileCommand ?? (_ImportWaylineFromFileCommand = new RelayCommand(() =>
        {
#if WINDOWS_API_CODE_PACK // another version's .ehw import: ExecuteImportWaylineCommand instead
            if (SelectedWayLine.SubItems.Count == 0)
                this.CollectionViewModel.DeleteSelectedDataRowCommand.Execute(null);
            else
                SelectedWayLine = null;
            Task.Run(() =>
            {
                RunOnUIThread(() =>
                {
                    CommonOpenFileDialog fileDialog = new CommonOpenFileDialog
                    {
                        NavigateToShortcut = true,//显示快捷访问
                        AllowNonFileSystemItems = false,//禁止选择非文件系统的项目
                        EnsureFileExists = false,
                        DefaultDirectory = Define.ROUTE_DATA_DIR,
                        Filters =
                        {
                            new CommonFileDialogFilter(App.LangMgr.GetResource("RT_RouteFile"), NamingRuler.WAYLINE_FILE_SUFFIX),
                        },
                        Title = App.LangMgr.GetResource("IT_ImportPath"),

                    };
                    CommonFileDialogResult result = fileDialog.ShowDialog(Application.Current.MainWindow);
                    if (result == CommonFileDialogResult.Ok)
                    {
                        string file = fileDialog.FileName;
                        try
                        {
                            if (WayLine.ImportFromEhw(file, this.MapGpsType, out WayLine wayLine))
                            {
                                var themodel_id = Guid.NewGuid().ToString();
                                MissionIO.ImportMissionModelTolocalDB(wayLine, themodel_id, true);
                                PrireRaMessageBox.Show(string.Format(App.LangMgr.GetResource("RT_ImportSuccess"), wayLine.Name),
                                    App.LangMgr.GetResource("IT_SucessfulTip"), PrireraMessageBoxButton.OK,
                                    PrireraMessageBoxImage.Information);

                                this.CollectionViewModel.DataChanged();
                                foreach (var item in this.CollectionViewModel.PagedListSource)
                                {
                                    if (item.model_id == themodel_id)
                                    {
                                        this.CollectionViewModel.SelectedDataRow = item;
                                        break;
                                    }
                                }

                            }
                            else
                            {
                                if (string.IsNullOrEmpty(wayLine.Name))
                                {
                                    wayLine = null;
                                }
                                if (MessageBoxResult.Yes != PrireRaMessageBox.Show(App.LangMgr.GetResource("RT_ConfirmReImportRoute"),
                                    "", PrireraMessageBoxButton.OKCancel,
                                    PrireraMessageBoxImage.Information))
                                {
                                    return;
                                }
                                if (App.User.UserId == 0)
                                {
                                    PrireRaMessageBox.Show(App.LangMgr.GetResource("RT_ImportNotAllow"));
                                    var unErrorWayLines = WayLine.UnErrorWayLines();
                                    if (unErrorWayLines.Length > 0)
                                    {
                                        this.SelectedWayLines.Add(App.LocalMode? unErrorWayLines[1] : unErrorWayLines[0]);
                                    }

                                    return;
                                }
                                if (this.CollectionViewModel.PagedListSource.Count ==
                                    this.CollectionViewModel.BeyondMaxCount)
                                {
                                    string beyongMaxMsg = string.Format(App.LangMgr.GetResource("RT_RoutePlanMaxNumReached"), $" { this.CollectionViewModel.BeyondMaxCount }{ App.LangMgr.GetResource("WT_Unit")}", $" { this.CollectionViewModel.BeyondMaxCount }{ App.LangMgr.GetResource("WT_Person")}");
                                    PrireRaMessageBox.Show(beyongMaxMsg, PrireraMessageBoxButton.Close, PrireraMessageBoxImage.Information);
                                    return;
                                }
                                var guid = Guid.NewGuid().ToString();
                                wayLine.Name = App.LangMgr.GetResource("WT_NewRoute");
                                //切换为地图默认经纬度存储
                                wayLine.SwitchLatLngType(MapGpsType);
                                MissionIO.ImportMissionModelTolocalDB(wayLine, guid);
                                this.CollectionViewModel.DataChanged();

                                foreach (var item in this.CollectionViewModel.PagedListSource)
                                {
                                    if (item.model_id == guid)
                                    {
                                        this.CollectionViewModel.SelectedDataRow = item;
                                        break;
                                    }
                                }

                                PrireRaMessageBox.Show(string.Format(App.LangMgr.GetResource("RT_ImportSuccess") + App.LangMgr.GetResource("RT_RenameThisRoute"), wayLine.Name),
                                    App.LangMgr.GetResource("IT_SucessfulTip"), PrireraMessageBoxButton.OK,
                                    PrireraMessageBoxImage.Information);
                            }
                        }
                        catch
                        {
                            PrireRaMessageBox.Show(App.LangMgr.GetResource("RT_ImportError"));
                        }
                    }
                }, true);
            });
#else
            ExecuteImportWaylineCommand();
#endif
        }));

        #endregion
        #region OwnFunctions

        private void InitForMissionProperty()
        {
            var featureConfig = SimpleIoc.Default.GetInstance<FeatureConfigBase>();
            foreach (FlightActionType item in Enum.GetValues(typeof(FlightActionType)))
            {
                string itemStr = item.ToString();
                switch (itemStr)
                {
                    case "Rtl":
                    case "Hover":
                    case "HoverAndRecordPhoto":
                    case "HoverAndRecordVideo":
                    case "StartRecord":
                    case "StopRecord":
                    case "SetGimbalAngle":
    case nameof(FlightActionType.TakePicture):
                    case "SetHomePositionByCoord":
    case "ZoomCamera":
                    case "YawAbsAngle":
                    case "SpotLight":
                    case "GoHome":
                    case "Takeoff":
                    case nameof(FlightActionType.Land):
                    case "SurveyV2":
                        continue;
                    case "SetRCSpeedControl"
                            when !(featureConfig.IsShowedVTOLWaypoint):
                    case "GoToByBattery"
                            when !(featureConfig.IsShowedVTOLWaypoint):
                        continue;
                    case "GoToUniformAltitude"
                            when !(featureConfig.IsShowedFixedWingWaypoint):
                    case "GoToFollowLand"
                            when !(featureConfig.IsShowedFixedWingWaypoint):
                    case nameof(FlightActionType.Circle)
                            when !(featureConfig.IsShowedFixedWingWaypoint):
                        continue;
                    case "Survey"
                            when !(featureConfig.IsShowedSurveyWaypoint):
                        continue;
                    case "CircleCoord"
                      when !(featureConfig.IsShowedCircleAngleWaypoint):
                        continue;
                }
                var VM = new ComboBoxViewModel() { ActionType = item };
                ActionTypesForAction.Add(VM);
            }
        }

        private void DisposeForMissionProperty()
        {
        }

        private void MissionEx_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var missionEx = sender as MissionEx;
            if (missionEx == null) return;
            var wayLine = SelectedWayLine;
            if (wayLine == null) return;
            //经纬度发生改变
            if (e.PropertyName == nameof(missionEx.Latitude) || e.PropertyName == nameof(missionEx.Longitude))
            {
                double lat = missionEx.Latitude;
                double lng = missionEx.Longitude;

                //wgs84转换到GCJ02
                MyGMapControl.ConverterLatLng(ref lat, ref lng, GpsDataType.WGS84, GpsDataType.GCJ02);

                RunOnUIThread(() =>
                {
                    if (missionEx.GMapMarker != null)
                        missionEx.GMapMarker.Position = new PointLatLng(lat, lng);
                });
            }
            else if (e.PropertyName == nameof(missionEx.Action))
            {
                if (missionEx.Action is GoToAction && !(missionEx.Action is SGoToAction))
                {
                    missionEx.Name = string.Empty;
                }
                else
                {
                    missionEx.IsSetYaw = false;
                    missionEx.IsSetCameraAngle = false;
                }

                if (missionEx.Action is MissionCollectionActionBase missionCollectionAction)
                {
                    var index = SelectedWayLine.SubItems.IndexOf(missionEx);

                    string cmd = null;
                    string assemble = missionCollectionAction.GetType().Namespace;
                    assemble= assemble.Replace("Actions", "Models");
                    cmd = $"{assemble}.{missionEx.ActionType}MissionExCollection";

                    object[] lap = new object[] { MapView.Position.Lat, MapView.Position.Lng, missionEx.Altitude };
                    var mem = Assembly.GetExecutingAssembly()?.CreateInstance(cmd, false, BindingFlags.Default, null, lap, null, null) as MissionExCollectionBase;
                    ((EHObservableObject)missionEx).PropertyChanged -= MissionEx_PropertyChanged;
                    SelectedWayLine.SubItems.Remove(missionEx);
                    SelectedWayLine.SubItems.Insert(index, mem);
                    SelectedMissionEx = mem;
                }

                wayLine.Stretch = WayLineHelper.CalWayPointsStretch(wayLine, out TimeSpan timespan);
                wayLine.Timespan = timespan;
                RunOnUIThread(() => WayLineHelper.UpdateMissionMarkersPosition(wayLine));
                WayLineHelper.RefreshIndexForSubItem(wayLine);
                WayLineHelper.CheckAndSetWarningStatusIfNeeded(wayLine);
            }
            else if (e.PropertyName == nameof(missionEx.ActionType) && missionEx.ActionType == FlightActionType.Return)
            {
                UpdateStretchAndTimespanByVirtualTakeoff(wayLine);
            }

            if (e.PropertyName != nameof(missionEx.IsSelected)
                && e.PropertyName != nameof(missionEx.Index)
                && e.PropertyName != nameof(missionEx.GMapMarker)
                && e.PropertyName != nameof(missionEx.IsWarning)
                && !(missionEx.Action is IInnerAction)
                && !(missionEx.Action is ReturnAction))
            {
                if (e.PropertyName == nameof(missionEx.IsModified))
                {
                    if (missionEx.IsModified)
                    {
                        wayLine.IsModified = true;
                    }
                }
                else
                {
                    wayLine.IsModified = true;
                }
            }
        }

        private void MissionExCollection_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var mec = sender as MissionExCollectionBase;
            var wayLine = SelectedWayLine;
            if (wayLine != null && e.PropertyName != nameof(mec.IsSelected) && e.PropertyName != nameof(mec.Index))
            {
                if (e.PropertyName == nameof(mec.IsModified))
                {
                    if (mec.IsModified)
                    {
                        wayLine.IsModified = true;
                    }
                }
                else
                {
                    wayLine.IsModified = true;
                }
                if (e.PropertyName.Equals(nameof(mec.ActionType)))
                {
                    var theActionType = mec.ActionType;

                    var index = SelectedWayLine.SubItems.IndexOf(mec);
                    var newMissionEx = new MissionEx(mec[0]);

                    newMissionEx.Name = string.Empty;
                    newMissionEx.Command = FlightCommand.Waypoint;
                    newMissionEx.ActionType = FlightActionType.Return;
                    SelectedWayLine.SubItems.Insert(index, newMissionEx);

                    mec.PropertyChanged -= MissionExCollection_PropertyChanged;
                    SelectedWayLine.SubItems.Remove(mec);

                    newMissionEx.ActionType = theActionType;
                }
            }
        }

        public IList SelectedWayLines
        {
            get => _SelectedWayLines;
            set
            {
                _SelectedWayLines = value;
                base.RaisePropertyChanged(nameof(this.SelectedWayLines));
            }
        }

        public override WayLine SelectedWayLine
        {
            get => _SelectedWayLine;
            set
            {
                var oldWayLine = _SelectedWayLine;
                if (Set(nameof(SelectedWayLine), ref _SelectedWayLine, value))
                {
                    if (oldWayLine != null)
                    {
                        bool preIsModified = oldWayLine.IsModified;
                        var subItems = oldWayLine.SubItems;
                        subItems.CollectionChanged -= SubItems_CollectionChanged;
                        for (int i = subItems.Count - 1; i >= 0; i--)
                        {
                            if (subItems[i] is MissionEx missionEx)
                            {
                                RemoveMissionExFromWayline(missionEx, oldWayLine,markerMustBeRemoved:false,index:i, resetIndexCount: true);
                            }
                            else if (subItems[i] is MissionExCollectionBase missionExCollectionBase)
                            {
                                RemoveMissionExCollectionFromWayline(missionExCollectionBase, oldWayLine,markerMustBeRemoved:false);
                            }
                        }
                        Markers.Remove(oldWayLine.Route);
                        if (preIsModified)
                        {
                            Application.Current.MainWindow.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
                            {
                                oldWayLine.IsModified = true;
                            }));
                        }
                    }
                    if (_SelectedWayLine != null)
                    {
                        bool preIsModified = _SelectedWayLine.IsModified;
                        _SelectedWayLine.IndexCount = 0;
                        var subItems = _SelectedWayLine.SubItems;
                        subItems.CollectionChanged += SubItems_CollectionChanged;
                        SelectedMissionEx = null;
                        for (int i = 0; i < subItems.Count; i++)
                        {
                            if (subItems[i] is MissionEx missionEx)
                            {
                                AddMissionExToWayline(missionEx, _SelectedWayLine, false);
                            }
                            else if (subItems[i] is MissionExCollectionBase missionExCollectionBase)
                            {
                                AddMissionExCollectionToWayline(missionExCollectionBase, _SelectedWayLine,false);
                            }
                        }

                        WayLineHelper.UpdateMissionMarkersPosition(_SelectedWayLine);
                        _SelectedWayLine.Route = _SelectedWayLine.Route??CreateRoute(_SelectedWayLine);
                        Markers.Add(_SelectedWayLine.Route);

                        try
                        {
                            if (subItems.Count == 1)
                            {
                                if (subItems[0] is MissionEx missionEx)
                                {
                                    MapView.Position = missionEx.GMapMarker.Position;
                                }
                                else if (subItems[0] is MissionExCollectionBase collectionBase)
                                {
                                    if (collectionBase.Count == 1)
                                    {
                                        MapView.Position = collectionBase[0].GMapMarker.Position;
                                    }
                                    else
                                    {
                                        MapView.ZoomAndCenterMarkers(1);
                                    }
                                }
                            }
                            else if (_SelectedWayLine.SubItems.Count > 1)
                            {
                                MapView.ZoomAndCenterMarkers(1);
                            }
                        }
                        catch (Exception)
                        {
                        }

                        if (VirtualTakeoffMarker != null)
                            VirtualTakeoffMarker.Position = MapView.Position;
                        UpdateVirtualTakeoffRoute();
                        UpdateStretchAndTimespanByVirtualTakeoff(_SelectedWayLine);
                        WayLineHelper.CheckAndSetWarningStatusIfNeeded(_SelectedWayLine);
                        Application.Current.MainWindow.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
                        {
                            _SelectedWayLine.IsModified = preIsModified;
                        }));
                    }

                }
            }
        }
        public GetWayLinePagedListViewModel CollectionViewModel { get => _WayLineCollectionViewModel; set => _WayLineCollectionViewModel = value; }

        public bool IsShowMissionBeyondMax { get => _IsShowMissionBeyondMax; set => Set(nameof(IsShowMissionBeyondMax), ref _IsShowMissionBeyondMax, value); }

        public int MAX_WP_COUNT { get => countForLoadWayLineListView; }





        public ICommand AddWayLineCommand => _AddWayLineCommand ?? (_AddWayLineCommand = new RelayCommand(() =>
        {
            if (this.IsPrintView) return;
            ExecuteAddWaylineDBCommand();
        }));
        #endregion
    }
}
