// Members of FlightPlanViewModel2 that its six pieces use and none declares: written from their use.
using GalaSoft.MvvmLight.Command;
using GMap.NET;
using PrireRa.CommercialServices.Models;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.Views;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    public partial class FlightPlanViewModel2
    {
        public FlightPlanViewModel2()
        {
            _favoriteCollectionViewModel = new GetFavouritePointPageListViewModel();
            _importFavoriteCollectionViewModel = new GetFavouritePointPageListViewModel();
            countForLoadWayLineListView = ushort.MaxValue; // MAX_WP_COUNT: a MAVLink mission sequence is 16 bits
            CreateCollectionViewModel();
            InitForMissionProperty();
            InitForFavoritePointList();
        }

        public override void Dispose()
        {
            DisposeForMissionProperty();
            DisposeForFavoritePointList();
            base.Dispose();
        }

        /// <summary>a print of the plan is shown: the way-line can't be edited</summary>
        public bool IsPrintView { get; set; }

        // the layer over the main view (MainView4Ex) that the save-point question is shown in
        private Grid PopupShadowGrid => (Application.Current.MainWindow.Content as FrameworkElement)?.FindName(nameof(PopupShadowGrid)) as Grid;

        private bool InterruptIfWpCountOverMaxLimited(int countToAdd)
        {
            return SelectedWayLine != null && SelectedWayLine.SubItems.Count + countToAdd > MAX_WP_COUNT;
        }

        #region commands of the handlers in the CommandHandlers, Database and WayLineImport pieces
        private ICommand _GoHomeCommand, _InsertMissionExInParallelCommand, _DeleteMissionExInParallelCommand, _PointFocusCommand, _InsertSurveyCommand,
            _ExportCommand, _ImportWaylineCommand, _AddWaylineDBCommand, _DeleteWaylineDBCommand, _SaveWaylineCommand, _LostFocusCommand,
            _EnabledSelectedCopterChangedCommand, _SelectedWayLinesChangedCommand, _FavoriteCollectionSelectedChangedCommand, _RenameWayLineCommand;
        public ICommand GoHomeCommand => _GoHomeCommand ?? (_GoHomeCommand = new RelayCommand(OnGoHomeCommand));
        public ICommand InsertMissionExInParallelCommand => _InsertMissionExInParallelCommand ?? (_InsertMissionExInParallelCommand = new RelayCommand(OnInsertMissionExInParallelCommand));
        public ICommand DeleteMissionExInParallelCommand => _DeleteMissionExInParallelCommand ?? (_DeleteMissionExInParallelCommand = new RelayCommand(OnDeleteMissionExInParallelCommand));
        public ICommand PointFocusCommand => _PointFocusCommand ?? (_PointFocusCommand = new RelayCommand<object>(OnPointFocusCommand));
        public ICommand InsertSurveyCommand => _InsertSurveyCommand ?? (_InsertSurveyCommand = new RelayCommand(OnInsertSurveyCommand));
        public ICommand ExportCommand => _ExportCommand ?? (_ExportCommand = new RelayCommand(OnExport));
        public ICommand ImportWaylineCommand => _ImportWaylineCommand ?? (_ImportWaylineCommand = new RelayCommand(ExecuteImportWaylineCommand));
        public ICommand AddWaylineDBCommand => _AddWaylineDBCommand ?? (_AddWaylineDBCommand = new RelayCommand(ExecuteAddWaylineDBCommand));
        public ICommand DeleteWaylineDBCommand => _DeleteWaylineDBCommand ?? (_DeleteWaylineDBCommand = new RelayCommand(ExecuteDeleteWaylineDBCommand));
        public ICommand SaveWaylineCommand => _SaveWaylineCommand ?? (_SaveWaylineCommand = new RelayCommand(() => SaveWayline(SelectedWayLine)));
        public ICommand LostFocusCommand => _LostFocusCommand ?? (_LostFocusCommand = new RelayCommand(OnLostFocusCommand));
        public ICommand EnabledSelectedCopterChangedCommand => _EnabledSelectedCopterChangedCommand ?? (_EnabledSelectedCopterChangedCommand = new RelayCommand(OnEnabledSelectedCopterChanged));
        public ICommand SelectedWayLinesChangedCommand => _SelectedWayLinesChangedCommand ?? (_SelectedWayLinesChangedCommand = new RelayCommand<System.Collections.IList>(OnSelectedWayLinesChanged));
        public ICommand FavoriteCollectionSelectedChangedCommand => _FavoriteCollectionSelectedChangedCommand ?? (_FavoriteCollectionSelectedChangedCommand = new RelayCommand<FavoritePoint>(OnFavoriteCollectionSelectedChanged));
        public ICommand RenameWayLineCommand => _RenameWayLineCommand ?? (_RenameWayLineCommand = new RelayCommand<NewNameChangedEventArgs>(UpdateWaylineName));
        #endregion

        private void SelectedWayLineViewMethod(FrameworkElement element) => SelectView(true, false, false);
        private void SelectedFavoriteViewMethod(FrameworkElement element) => SelectView(false, true, false);
        private void SelectedMissionViewMethod(FrameworkElement element) => SelectView(false, false, true);

        private void SelectView(bool wayLines, bool favorites, bool missions)
        {
            SelectedWayLineView = wayLines;
            SelectedFavoriteWayPointView = favorites;
            SelectedMissionView = missions;
        }

        private void CloseCommonModel(FrameworkElement element)
        {
            IsOpenPopup = false;
        }

        private void AddFavoritePointToMission()
        {
            var point = SelectedFavoritePoint;
            if (point == null) return;
            double lat = point.Latitude, lng = point.Longitude;
            MyGMapControl.ConverterLatLng(ref lat, ref lng, GpsDataType.WGS84, GpsDataType.GCJ02);
            var missionEx = InsertIncreasedLatLngMissionEx(new PointLatLng(lat, lng));
            if (missionEx != null)
            {
                missionEx.Altitude = point.Altitude;
                missionEx.Name = point.Name;
                SelectedMissionEx = missionEx;
            }
        }

        private void SaveFavoritePointChanged()
        {
            SaveFavPoint(SelectedFavoritePoint);
            IsOpenPopup = false;
        }

        private void CancelFavoritePointChanged()
        {
            var point = SelectedFavoritePoint;
            if (point == null) return;
            _isBlockMovingMapToPoint = true;
            FavoritePointHelper.RecoverLocationByEfEty(point);
            _isBlockMovingMapToPoint = false;
            point.IsAltitudeChanged = point.IsLocationChanged = point.IsModified = false;
        }

        private void SelectedFavChanged(SelectionChangedEventArgs e)
        {
            SelectedFavoritePoints = (e.Source as ListBox)?.SelectedItems;
        }

        private void SaveFavoritepointList()
        {
            foreach (var point in FavoriteCollectionViewModel.Collection.Where(p => p.IsModified).ToList())
            {
                SaveFavPoint(point);
            }
        }

        private void CopterNotPresentBrush()
        {
            PrireRaMessageBox.Show(App.LangMgr.GetResource("peekCopterInfo_Unknown"));
        }

        private void PositionMoveToCenter()
        {
            OnGoHomeCommand();
        }

        private void OnMainViewTabControlSelectionChanged(MainViewTabControlSelectionChangedMvvmMsg msg)
        {
            if (msg.OldIndex == 1) // leaving the flight-plan tab saves the way-line being edited
            {
                OnLostFocusCommand();
            }
        }

        private enum WayLineOptType
        {
            RENAME
        }

        private Task<bool> IsNameToken(WayLineOptType optType, string name)
        {
            return Task.FromResult(!string.IsNullOrEmpty(name) && !CollectionViewModel.Collection.Any(w => w != SelectedWayLine && w.Name == name));
        }

        private static bool CheckIfOccupiedOfDB(Exception ex)
        {
            for (; ex != null; ex = ex.InnerException)
            {
                if (ex is Microsoft.Data.Sqlite.SqliteException sqlite && (sqlite.SqliteErrorCode == 5 || sqlite.SqliteErrorCode == 6)) // SQLITE_BUSY, SQLITE_LOCKED
                    return true;
            }
            return false;
        }

        #region markers of the selected way-line's items
        private void SubItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var wayLine = SelectedWayLine;
            if (wayLine == null) return;
            if (e.OldItems != null)
            {
                foreach (var item in e.OldItems)
                {
                    if (item is MissionEx missionEx)
                        RemoveMissionExFromWayline(missionEx, wayLine, markerMustBeRemoved: true, index: e.OldStartingIndex, resetIndexCount: false);
                    else if (item is MissionExCollectionBase collection)
                        RemoveMissionExCollectionFromWayline(collection, wayLine, markerMustBeRemoved: true);
                }
            }
            if (e.NewItems != null)
            {
                foreach (var item in e.NewItems)
                {
                    if (item is MissionEx missionEx)
                        AddMissionExToWayline(missionEx, wayLine, true);
                    else if (item is MissionExCollectionBase collection)
                        AddMissionExCollectionToWayline(collection, wayLine, true);
                }
            }
            RunOnUIThread(() =>
            {
                WayLineHelper.UpdateMissionMarkersPosition(wayLine);
                WayLineHelper.RefreshRoute(wayLine);
            });
            WayLineHelper.CheckAndSetWarningStatusIfNeeded(wayLine);
            UpdateStretchAndTimespanByVirtualTakeoff(wayLine);
        }

        private void AddMissionExToWayline(MissionEx missionEx, WayLine wayLine, bool bUpdateStretch)
        {
            var marker = missionEx.GMapMarker ?? CreateMarker(missionEx);
            missionEx.PropertyChanged -= MissionEx_PropertyChanged;
            missionEx.PropertyChanged += MissionEx_PropertyChanged;
            wayLine.IndexCount++;
            AddMarker(wayLine, marker, bUpdateStretch);
        }

        private void RemoveMissionExFromWayline(MissionEx missionEx, WayLine wayLine, bool markerMustBeRemoved, int index, bool resetIndexCount)
        {
            missionEx.PropertyChanged -= MissionEx_PropertyChanged;
            if (missionEx.GMapMarker != null)
                DeleteMarker(wayLine, missionEx.GMapMarker, index, missionEx.GMapMarker.Map != null, !resetIndexCount);
            if (markerMustBeRemoved)
                missionEx.GMapMarker = null;
            wayLine.IndexCount = resetIndexCount ? 0 : Math.Max(0, wayLine.IndexCount - 1);
        }

        private void AddMissionExCollectionToWayline(MissionExCollectionBase collection, WayLine wayLine, bool bUpdateStretch)
        {
            collection.PropertyChanged -= MissionExCollection_PropertyChanged;
            collection.PropertyChanged += MissionExCollection_PropertyChanged;
            collection.ChildrenChanged -= MissionExCollection_ChildrenChanged;
            collection.ChildrenChanged += MissionExCollection_ChildrenChanged;
            foreach (var missionEx in collection)
            {
                AddMarker(wayLine, missionEx.GMapMarker ?? CreateMarker(missionEx), false);
            }
            collection.AddAttachElementsToMap(MapView, false); // the area and its handles
            if (bUpdateStretch)
                UpdateStretchAndTimespanByVirtualTakeoff(wayLine);
        }

        private void RemoveMissionExCollectionFromWayline(MissionExCollectionBase collection, WayLine wayLine, bool markerMustBeRemoved)
        {
            collection.PropertyChanged -= MissionExCollection_PropertyChanged;
            collection.ChildrenChanged -= MissionExCollection_ChildrenChanged;
            collection.RemoveAttachElementsFromMap(MapView, false);
            foreach (var missionEx in collection)
            {
                if (missionEx.GMapMarker == null) continue;
                DeleteMarker(wayLine, missionEx.GMapMarker, -1, true, false);
                if (markerMustBeRemoved)
                    missionEx.GMapMarker = null;
            }
        }

        // a collection (survey grid) rebuilt its items, e.g. when its area was dragged
        private void MissionExCollection_ChildrenChanged(object sender, MissionExCollectionBase.ChildrenChangedEventArgs e)
        {
            var wayLine = SelectedWayLine;
            if (wayLine == null) return;
            RunOnUIThread(() =>
            {
                foreach (var missionEx in e.RemovedItems ?? new List<MissionEx>())
                {
                    if (missionEx.GMapMarker != null) DeleteMarker(wayLine, missionEx.GMapMarker, -1, true, false);
                    missionEx.GMapMarker = null;
                }
                foreach (var missionEx in e.AddedItems ?? new List<MissionEx>())
                {
                    AddMarker(wayLine, missionEx.GMapMarker ?? CreateMarker(missionEx), false);
                }
                foreach (var missionEx in (MissionExCollectionBase)sender)
                {
                    if (missionEx.GMapMarker == null) continue;
                    double lat = missionEx.Latitude, lng = missionEx.Longitude;
                    MyGMapControl.ConverterLatLng(ref lat, ref lng, GpsDataType.WGS84, GpsDataType.GCJ02);
                    missionEx.GMapMarker.Position = new PointLatLng(lat, lng);
                }
                if (e.IsDesiredToRefreshWaylineRoute) WayLineHelper.RefreshRoute(wayLine);
            });
            wayLine.IsModified = true;
            UpdateStretchAndTimespanByVirtualTakeoff(wayLine);
        }
        #endregion
    }
}
