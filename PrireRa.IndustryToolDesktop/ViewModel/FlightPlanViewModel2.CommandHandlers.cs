/*
 * Handles the flight-plan view's commands and messages by reading and changing shared selection
 * state (SelectedWayLine, SelectedMissionEx, SelectedCopter, SelectedFavoritePoint) and the map
 * view's center. Several handlers show a localized message box instead of acting when no way line
 * or copter is selected. The mission insert and delete handlers set IsAccessingDB before their
 * work and clear it afterwards, and a call made while it is set returns at once. Favorite points
 * are added and updated through SystemEnvir.DataProvider asynchronously, and their change flags
 * are cleared only after a successful save, or after the user declines and the location is
 * recovered.
 */
using PrireRa.CommercialServices.Models;
using PrireRa.Copters;
using PrireRa.Geography;
using PrireRa.IndustryToolDesktop.Actions;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.Views;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GMap.NET;
using GMap.NET.WindowsPresentation;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    /// <summary>
    /// Used to demonstrate Map and Flight Path related job.
    /// </summary>
    public partial class FlightPlanViewModel2 : MapAndCopterRefViewModelBase2
    {
        #region OnName(e)

        /// <summary>
        /// 处理弹框中修改  唯一性检验名称后的回调
        /// </summary>
        /// <param name="e"></param>
        private async void OnName(NewNameChangedEventArgs e)
        {
            // The rename is applied only when the awaited IsNameToken check for the RENAME
            // operation returns true; otherwise the selected way line keeps its old name.
            if (await IsNameToken(WayLineOptType.RENAME, e.NewName))
            {
                SelectedWayLine.Name = e.NewName;
            }
        }
        #endregion OnName(e)
        #region void OnGoHomeCommand()

        /// <summary>
        /// Executes GoHomeCommand.
        /// </summary>
        private void OnGoHomeCommand()
        {
            LogHelper.MainLog.Debug($"{nameof(OnGoHomeCommand)}");
            if (SelectedCopter != null)
            {
                // The copter reports WGS84 coordinates, and ConverterLatLng rewrites both ref
                // locals to GCJ02 in place before they are used to center the map.
                double lat = SelectedCopter.Latitude;
                double lng = SelectedCopter.Longitude;
                MyGMapControl.ConverterLatLng(ref lat, ref lng, GpsDataType.WGS84, GpsDataType.GCJ02);
                MapView.Position = new PointLatLng(lat,lng);
                AddOrUpdateVirtualTakeoffPoint(); // 转换 经纬度 后需要 再次刷新  虚拟起飞点
                // Returning here means the unknown-copter message is shown only when no copter is
                // selected.
                return;
            }
            PrireRaMessageBox.Show(App.LangMgr.GetResource("peekCopterInfo_Unknown"));
        }

        #endregion void OnGoHomeCommand()

        #region void OnEnabledSelectedCopterChanged()

        /// <summary>
        /// Executes EnabledSelectedCopterChanged.
        /// </summary>
        private void OnEnabledSelectedCopterChanged()
        {
            LogHelper.MainLog.Debug($"{nameof(OnEnabledSelectedCopterChanged)}");
            if (EnabledSelectedCopterChecked)
            {
                // The message is sent empty and a receiver is expected to fill it in, so
                // SelectedCopter takes whatever msg.SelectedCopter holds after Send returns.
                var msg = new DesireToGetSelectedCopterMvvmMsg();
                MessengerInstance.Send(msg);
                SelectedCopter = msg.SelectedCopter;
                UpdateStretchAndTimespanByVirtualTakeoff(SelectedWayLine);
            }
            else
            {
                SelectedCopter = null;
                if (SelectedWayLine is null) return;
                // With the copter option unchecked, stretch is recomputed from the way points
                // alone, passing null and the Ghost copter type, and the duration comes back
                // through the out parameter.
                SelectedWayLine.Stretch = WayLineHelper.CalWayPointsStretch(SelectedWayLine,out TimeSpan timespan,null,PrireRaCopterType.Ghost);
                SelectedWayLine.Timespan = timespan;
            }
        }
        #endregion void OnEnabledSelectedCopterChanged()

        #region void OnInsertMissionExInParallelCommand()

        /// <summary>
        /// Executes InsertMissionExInParallelCommand.
        /// </summary>
        private void OnInsertMissionExInParallelCommand()
        {
            LogHelper.MainLog.Debug($"{nameof(OnInsertMissionExInParallelCommand)}");
            // IsAccessingDB acts as a re-entrancy guard: a second invocation while the flag is set
            // does nothing.
            if (IsAccessingDB)
            {
                return;
            }
            IsAccessingDB = true;
            // The new mission is based on the current map center and becomes the selection only
            // when the insert returns a non-null result.
            MissionEx missionEx = InsertIncreasedLatLngMissionEx(MapView.Position);
            if (missionEx!= null)
            {
                SelectedMissionEx = missionEx;
            }
            IsAccessingDB = false;
        }

        #endregion void OnInsertMissionExInParallelCommand()

        #region void OnDeleteMissionExInParallelCommand()

        /// <summary>
        /// Executes DeleteMissionExInParallelCommand.
        /// </summary>
        private void OnDeleteMissionExInParallelCommand()
        {
            LogHelper.MainLog.Debug($"{nameof(OnDeleteMissionExInParallelCommand)}");
            if (IsAccessingDB)
            {
                return;
            }
            IsAccessingDB = true;
            if (SelectedWayLine is null)
            {
                PrireRaMessageBox.Show(App.LangMgr.GetResource("Msg_DeleteMissionWithoutWayLineSelected"));
            } 
            else
            {
                if (SelectedMissionEx != null)
                {
                    var collection = SelectedWayLine.SubItems;
                    // The index is taken before removal so that the neighbour can be selected
                    // afterwards. Example: with 3 items, deleting index 1 leaves a count of 2,
                    // which is greater than 1, so the item formerly at index 2 is selected.
                    // Deleting index 2 leaves a count of 2, which is not greater than 2, so index
                    // 1 is selected.
                    int currentIndex = collection.IndexOf(SelectedMissionEx);
                    collection.Remove(SelectedMissionEx);
                    if (collection.Count > currentIndex)
                    {
                        SelectedMissionEx = collection[currentIndex];
                    }
                    else if (collection.Count > 0)
                    {
                        SelectedMissionEx = collection[currentIndex - 1];
                    }
                }
            }
            // The guard flag is cleared on every path through this method, including the
            // no-way-line message path.
            IsAccessingDB = false;
        }

        #endregion void OnDeleteMissionExInParallelCommand()

        #region void OnPointFocusCommand()

        private void OnPointFocusCommand(object dataContext)
        {
            // Only a MissionEx that already has a map marker can be focused. Any other data
            // context, or a mission without a marker, is ignored.
            if (dataContext is MissionEx missionEx)
            {
               if(missionEx.GMapMarker != null)
               {
                   try
                   {
                       MapView.Position = missionEx.GMapMarker.Position;
                   }
                   catch(InvalidOperationException)
                   {
                       // MapView进行下载操作会暂时无法设置位置到视图中心 触发异常
                   }
               }
            }
        }

        #endregion void OnPointFocusCommand()

        #region void OnInsertSurveyCommand()

        private void OnInsertSurveyCommand()
        {
            WayLine currentWayline = SelectedWayLine;
            if(currentWayline != null)
            {
                // The spacing and the four corner points are passed to
                // SurveyGridMissionExCollection as they stand. The corners are fixed offsets
                // around the current map center, and the first corner lies farther out than the
                // other three.
                var spaceInMeter = 50f;
                List<PointLatLng> points = new List<PointLatLng>
                {
                    new PointLatLng { Lat = MapView.Position.Lat - 0.0008249999955296516, Lng = MapView.Position.Lng - 0.0008249999955296516 },
                    new PointLatLng { Lat = MapView.Position.Lat- 0.0005499999970197678, Lng = MapView.Position.Lng+ 0.0005499999970197678 },
                    new PointLatLng { Lat = MapView.Position.Lat + 0.0005499999970197678, Lng = MapView.Position.Lng + 0.0005499999970197678 },
                    new PointLatLng { Lat = MapView.Position.Lat + 0.0005499999970197678, Lng = MapView.Position.Lng - 0.0005499999970197678 },
                };
                var surveyMission = new SurveyGridMissionExCollection(points, spaceInMeter, true, angle : 20f);
                // The survey grid is added as a single sub-item of the way line. Nothing happens
                // when no way line is selected.
                currentWayline.SubItems.Add(surveyMission);
            }
        }
        #endregion void OnInsertSurveyCommand()

        #region bool OnHideNotification(Task obj)

        private bool OnHideNotification(Task obj)
        {
            // The assignment expression evaluates to false, so this handler both clears
            // IsShowMissionBeyondMax and returns false.
            return IsShowMissionBeyondMax = false;
        }

        #endregion bool OnHideNotification(Task obj)

        #region OnFavItemDoubleClick()

        private void OnFavItemDoubleClick()
        {
            // Double-clicking a favorite only closes import mode and does not copy the point.
            // Copying happens in OnFavoriteCollectionSelectedChanged.
            ImportPoint = false;
        }

        #endregion OnFavItemDoubleClick()

        #region void OnFavoriteCollectionSelectedChanged(FavoritePoint point)

        private void OnFavoriteCollectionSelectedChanged(FavoritePoint point)
        {
            if (SelectedWayLine != null)
            {
                if (point != null)
                {

                    // Fields are copied only when the selection is a MissionEx. The way line is
                    // then flagged modified, which OnLostFocusCommand checks before saving.
                    // ImportPoint stays set if nothing was copied.
                    if (SelectedMissionEx is MissionEx mission)
                    {
                        mission.Altitude = point.Altitude;
                        mission.Latitude = point.Latitude;
                        mission.Longitude = point.Longitude;
                        mission.Name = point.Name;
                        SelectedWayLine.IsModified = true;
                        ImportPoint = false;
                    }
                }
            }
            else
            {
                PrireRaMessageBox.Show(App.LangMgr.GetResource("Msg_AddMissionWithoutWayLineSelected"));
            }
            
        }
        #endregion void OnFavoriteCollectionSelectedChanged(FavoritePoint point)

        #region 保存 收藏点

        #region void SaveFavPoint(FavoritePoint favPoint)

        private async void SaveFavPoint(FavoritePoint favPoint)
        {
            // A null point is ignored without a message.
            if (favPoint is null) return;
            try
            {
                // The change flags are cleared only when the provider returns true. A false result
                // leaves them set and shows no message. An exception is logged and shown as a
                // server message.
                bool flag = await SystemEnvir.DataProvider.UpdateFavWayPoint(SystemEnvir.UserName, favPoint);
                if (flag)
                {
                    favPoint.IsAltitudeChanged = false;
                    favPoint.IsLocationChanged = false;
                    favPoint.IsModified = false;
                }
            }
            catch (Exception ex)
            {
                LogHelper.MainLog.Error((ex));
                PrireRaMessageBox.Show(App.LangMgr.GetResource("WebServerNotRecognized"));
            }
        }
        #endregion void SaveFavPoint(FavoritePoint favPoint)
        #region void OnDesireToSaveAsFavWaypoint(DesireToSaveAsFavWaypointMvvmmsg msg)

        private async void OnDesireToSaveAsFavWaypoint(DesireToSaveAsFavWaypointMvvmmsg msg)
        {
            // A null name from the message becomes an empty string, and new favorites always use
            // the GoTo action.
            FavoritePoint favPoint = new FavoritePoint
            {
                Name = msg.Name ?? String.Empty,
                Latitude = msg.Lat,
                Longitude = msg.Lng,
                Altitude = msg.Alt,
                ActionType = FlightActionType.GoTo
            };
            try
            {
                var isFavWayPoint = await SystemEnvir.DataProvider.AddFavWayPoint(SystemEnvir.UserName, favPoint);
                // The point is added to the local collection and selected only after the server
                // reports success, so a failed add leaves the list unchanged.
                if (isFavWayPoint)
                {
                    FavoriteCollectionViewModel.Collection.Add(favPoint);
                    SelectedFavoritePoint = favPoint;
                    LogHelper.MainLog.Debug($"{nameof(OnDesireToSaveAsFavWaypoint)} add fav point succeed.");
                }

            }
            catch (Exception ex)
            {
                LogHelper.MainLog.Error((ex));
                PrireRaMessageBox.Show(App.LangMgr.GetResource("WebServerNotRecognized"));
                return;
            }
        }


        #endregion void OnDesireToSaveAsFavWaypoint(DesireToSaveAsFavWaypointMvvmmsg msg)

        #endregion  保存 收藏点

        #region void OnExport()

        private void OnExport()
        {

            if (SelectedWayLine != null)
            {
                // The suggested file name is the way line's name, and the filter text comes from
                // the language resources.
                var dialog = new System.Windows.Forms.SaveFileDialog() { Filter = App.LangMgr.GetResource("Top_WayPointFileFilter"), FileName = SelectedWayLine.Name };
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    if (SelectedWayLine is WayLine wayLine)
                    {
                        WayLineHelper.ExportWaylineAsFile(wayLine,dialog.FileName);
                    }
                }
            }
        }
        #endregion void OnExport()
        #region void OnFavoriteCollectionModified(FavoritePoint point)

        private void OnFavoriteCollectionModified(FavoritePoint point)
        {
            if (point != null)
            {
                // Yes saves and returns early, leaving the flags to SaveFavPoint, which clears
                // them only on success. No restores the stored location and drops the point's
                // marker from Markers. Any other result skips both and only clears the flags
                // below.
                var result = PrireRaMessageBox.Show(string.Format(App.LangMgr.GetResource("Msg_EhFavoritePointChangedPromptExpression"),point.Name), App.LangMgr.GetResource("Msg_Prompt"), PrireraMessageBoxButton.YesNo, PrireraMessageBoxImage.Question);
                switch (result)
                {
                    case MessageBoxResult.Yes:
                        SaveFavPoint(point);
                        return;
                    case MessageBoxResult.No:
                        FavoritePointHelper.RecoverLocationByEfEty(point);
                        Markers.Remove(point.GMapMarker);
                        // The reference is nulled after removal so that the point no longer points
                        // at a marker that has left the map.
                        point.GMapMarker = null;
                        break;
                }
                point.IsAltitudeChanged = false;
                point.IsLocationChanged = false;
                point.IsModified = false;
            }
        }


        #endregion void OnFavoriteCollectionModified(FavoritePoint point)

        #region void OnSelectedWayLinesChanged(IList list)

        private void OnSelectedWayLinesChanged(IList list)
        {
            LogHelper.MainLog.Debug($"{nameof(OnSelectedWayLinesChanged)}");
            // The list reference from the view is stored as is rather than copied.
            SelectedWayLines = list;
        }

        #endregion void OnSelectedWayLinesChanged(IList list)

        #region void OnLostFocusCommand

        private void OnLostFocusCommand()
        {
            LogHelper.MainLog.Debug($"{nameof(OnLostFocusCommand)}");
            // 如果是还没保存的 新增文件
            var selectedWayLine = SelectedWayLine;
            // Only a way line flagged IsModified is saved when focus is lost, so an unchanged
            // selection causes no save.
            if (selectedWayLine != null && selectedWayLine.IsModified)
            {
                SaveWayline(selectedWayLine);
            }
        }
        #endregion void OnLostFocusCommand

        #region bool OnHideNotification(Task obj)

        private bool OnHissdfddeNotification(Task obj)
        {
            // Same as OnHideNotification: clears IsShowMissionBeyondMax and returns the assigned
            // false.
            return IsShowMissionBeyondMax = false;
        }

        #endregion bool OnHideNotification(Task obj)
    }
}
