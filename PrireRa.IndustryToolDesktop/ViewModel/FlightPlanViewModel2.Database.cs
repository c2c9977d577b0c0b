/*
 * Saves the flight-plan view model's favorite waypoints and waylines through
 * SystemEnvir.DataProvider, passing SystemEnvir.UserName with each call. Each save handler awaits
 * the provider inside a try block. It logs any exception and shows the localized save-failure
 * message, so the exception does not escape the async void method. CreateCollectionViewModel loads
 * the first page of waylines and sets SelectedWayLine, which LoadWayPointsFromDB needs before it
 * will load waypoints. Favorite points added here go into FavoriteCollectionViewModel, and
 * deleting them also removes their map markers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using CommonServiceLocator;
using PrireRa.CommercialServices.Models;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.Views;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using GMap.NET;
using GMap.NET.WindowsPresentation;
using Microsoft.Win32;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    public partial class FlightPlanViewModel2 : MapAndCopterRefViewModelBase2
    {
        #region 航线、任务任务方法

        /// <summary>
        /// The factory function for the <see cref="CollectionViewModel"/> property.
        /// </summary>
        /// <remarks>
        /// This function creates a <see cref="GetWayLinePagedListViewModel"/> to be assigned to the <see cref="CollectionViewModel"/> property.
        /// </remarks>
        private async void CreateCollectionViewModel()
        {
            // The registration runs before the first await, so it takes effect as soon as the
            // method is called, whether or not the data request later completes.
            MessengerInstance.Register<MainViewTabControlSelectionChangedMvvmMsg>(this,
                OnMainViewTabControlSelectionChanged);

            CollectionViewModel = new GetWayLinePagedListViewModel();
            // This await has no try block, so a failed request propagates out of the async void
            // method instead of being logged.
            await CollectionViewModel.RaiseFirstRequestDataAsync();
            // If the first page is empty, SelectedWayLine stays unset and LoadWayPointsFromDB will
            // ask the user to choose a wayline.
            if (CollectionViewModel.Collection.Count > 0)
            {
                SelectedWayLine = CollectionViewModel.Collection[0];
                // The multi-selection is seeded only when it is null, so an existing selection is
                // kept.
                if (SelectedWayLines == null)
                {
                    SelectedWayLines = new List<WayLine> {CollectionViewModel.Collection[0]};
                }
            }
        }

        /// <summary>
        /// 添加航点
        /// </summary>
        public async void AddFavoritePoint()
        {
            IsOpenPopup = true;
            LogHelper.MainLog.Debug("开始添加航点");
            // The map centre is read in GCJ02 and converted in place to WGS84, so stored favorite
            // points hold WGS84 coordinates.
            var centrePointLat = MapView.Position.Lat;
            var centrePointLng = MapView.Position.Lng;
            MyGMapControl.ConverterLatLng(ref centrePointLat, ref centrePointLng, GpsDataType.GCJ02,
                GpsDataType.WGS84);

            // The name is the localized prefix plus the pre-incremented counter: if _indexCode is
            // 2, the name ends in 3. The counter advances even when the save fails.
            var fp = new FavoritePoint
            {
                Name = string.Format("{0}{1}", App.LangMgr.GetResource("M_FlightPlanViewModel2_航点"), ++_indexCode),
                Latitude = centrePointLat,
                Longitude = centrePointLng,
                Altitude = 50,
                ActionType = FlightActionType.GoTo,
                
            };

            try
            {
                // The point is added and selected only when the provider returns true. A false
                // result changes nothing and shows no message, although the popup was already
                // opened above.
                if (await SystemEnvir.DataProvider.AddFavWayPoint(SystemEnvir.UserName, fp))
                {

                    FavoriteCollectionViewModel.Collection.Add(fp);
                    SelectedFavoritePoint = fp;
                    LogHelper.MainLog.Debug("添加航点成功");
                }
            }
            catch (Exception exception)
            {
                LogHelper.MainLog.Error(exception);
                PrireRaMessageBox.Show(App.LangMgr.GetResource("M_Tip_SaveFail"));
            }


        }

        /// <summary>
        /// Delete任何地航点
        /// </summary>
        public async void DeleteFavoritePoint()
        {
            LogHelper.MainLog.Debug("开始删除航点");

            if (SelectedFavoritePoints != null && SelectedFavoritePoints.Count > 0)
            {
                if (PrireRaMessageBox.Show(App.LangMgr.GetResource("M_Tip_AreYouSureToDeleteSelectedFavoritePoints"),
                        App.LangMgr.GetResource("MsgTitle_Information"), 
                        PrireraMessageBoxButton.YesNo,
                        PrireraMessageBoxImage.Question) ==
                    MessageBoxResult.Yes)
                {
                    SelectedFavoritePoint.IsModified = false;
                    // The selection is copied into a typed list so the provider receives
                    // List<FavoritePoint> and the removal loop iterates this copy. The cast
                    // requires every selected item to be a FavoritePoint.
                    var lst = new List<FavoritePoint>();
                    foreach (var selectedFavoritePoint in SelectedFavoritePoints)
                    {
                        lst.Add((FavoritePoint) selectedFavoritePoint);
                        ((FavoritePoint) selectedFavoritePoint).IsModified = false;
                    }

                    try
                    {
                        // Markers and collection entries are removed only after the provider
                        // confirms the delete.
                        if (await SystemEnvir.DataProvider.DeleteFavWaypoints(SystemEnvir.UserName, lst))
                        {
                            
                            foreach (var fp in lst)
                            {
                                // Each marker is removed before its point is disposed.
                                DeleteFavMarker(fp.GMapMarker);
                                FavoriteCollectionViewModel.Collection.Remove(fp);
                                fp.Dispose();
                            }

                        }
                        // The popup closes and the selection is cleared after both a true and a
                        // false provider result, but not when an exception is thrown.
                        IsOpenPopup = false;
                        SelectedFavoritePoint = null;
                        LogHelper.MainLog.Debug("删除航点成功");
                    }
                    catch (Exception exception)
                    {
                        LogHelper.MainLog.Error(exception);
                        PrireRaMessageBox.Show(App.LangMgr.GetResource("M_Tip_SaveFail"));
                    }



                }
            }
            else
            {
                PrireRaMessageBox.Show(App.LangMgr.GetResource("M_Tip_SelectFavoritePointB4Delete"));
            }

        }

        private async void UpdateFavoritePointName(NewNameChangedEventArgs e)
            {
                // An unchanged or empty name is ignored. Otherwise the name is set first and
                // restored to OldName if the save does not succeed.
                if (e.NewName != e.OldName && !string.IsNullOrEmpty(e.NewName))
                {
                    SelectedFavoritePoint.Name = e.NewName.ToString();

                    try
                    {
                        // A false result silently restores the old name. An exception restores it
                        // and also shows the save-failure message.
                        if (!await SystemEnvir.DataProvider.UpdateFavWayPoint(SystemEnvir.UserName, SelectedFavoritePoint))
                        {
                            SelectedFavoritePoint.Name = e.OldName.ToString();
                        }
                    }
                    catch (Exception exception)
                    {
                        LogHelper.MainLog.Error(exception);
                        SelectedFavoritePoint.Name = e.OldName.ToString();
                        PrireRaMessageBox.Show(App.LangMgr.GetResource("M_Tip_SaveFail"));
                    }


                }
            }

            #endregion

        /// <summary>
        /// This method does nothing but show a prompt unless a wayline is selected.
        /// </summary>
        public async void LoadWayPointsFromDB()
        {
            LogHelper.MainLog.Debug("加载航点");
            if (SelectedWayLine != null)
            {
                try
                {
                
                    await CollectionViewModelForWaypoints.RaiseFirstRequestDataAsync();
                    // The flag is recomputed from the loaded count and its change is raised
                    // explicitly.
                    HasFavPointToSelect = CollectionViewModelForWaypoints.Collection.Count > 0;
                    RaisePropertyChanged(() => HasFavPointToSelect);
                }
                catch (Exception exception)
                {
                    LogHelper.MainLog.Error(exception);
                    PrireRaMessageBox.Show(App.LangMgr.GetResource("M_Tip_SaveFail"));
                }
                // ImportPoint is set even when loading threw, because this line sits outside the
                // try block.
                ImportPoint = true;
            }
            else
            {
                PrireRaMessageBox.Show(App.LangMgr.GetResource("M_ChooseWayline"));
            }
        }

        /// <summary>
        /// The modified flags on the sub-items and the wayline are cleared only after the provider
        /// reports success. On a false result they stay set, so the wayline still counts as
        /// unsaved.
        /// </summary>
        private async void SaveWayline(WayLine wayline)
        {
            if (wayline == null) return;
            try
            {
                if (await SystemEnvir.DataProvider.UpdateWayLine(SystemEnvir.UserName, wayline))
                {
                    foreach (var subItem in wayline.SubItems)
                    {
                        subItem.IsModified = false;
                    }

                    wayline.IsModified = false;
                }
            }
            catch (Exception exception)
            {
                LogHelper.MainLog.Error(exception);
                PrireRaMessageBox.Show(App.LangMgr.GetResource("M_Tip_SaveFail"));
            }
        }

        /// <summary>
        /// This follows the same optimistic pattern as renaming a favorite point. In addition, a
        /// successful rename clears the wayline's IsModified flag.
        /// </summary>
        private async void UpdateWaylineName(NewNameChangedEventArgs e)
        {
            if (e.NewName != e.OldName && !string.IsNullOrEmpty(e.NewName))
            {
                SelectedWayLine.Name = e.NewName.ToString();
                try
                {
                    if (await SystemEnvir.DataProvider.UpdateWayLine(SystemEnvir.UserName, SelectedWayLine))
                    {
                        SelectedWayLine.IsModified = false;
                    }
                    else
                    {
                        // When the provider reports failure, the old name is restored without a
                        // message.
                        SelectedWayLine.Name = e.OldName.ToString();
                    }
                }
                catch (Exception exception)
                {
                    LogHelper.MainLog.Error(exception);
                    SelectedWayLine.Name = e.OldName.ToString();
                    PrireRaMessageBox.Show(App.LangMgr.GetResource("M_Tip_SaveFail"));
                }
            }
        }
    }
}
