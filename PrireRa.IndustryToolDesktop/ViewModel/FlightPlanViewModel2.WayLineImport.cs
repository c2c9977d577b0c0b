/*
 * Handles three wayline commands: importing a flight plan from a file, creating a new one-waypoint
 * wayline at the map centre, and deleting the selected waylines. Each command sends its waylines
 * through SystemEnvir.DataProvider and changes CollectionViewModel.Collection and SelectedWayLine
 * only when that call returns true. The add and delete commands share the IsAccessingDB flag, so a
 * second database command is refused while one is running; import neither checks nor sets it.
 * Errors are logged and reported in a localized message box.
 */
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.Views;
using PrireRa.CommercialServices.Models;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Forms;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Threading;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    public partial class FlightPlanViewModel2 : MapAndCopterRefViewModelBase2
    {
        private async void ExecuteImportWaylineCommand()
        {
            System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog() { Filter = App.LangMgr.GetResource("Top_WayPointFileFilter") };
            FlightPlan flightPlan;
            // Returns early if the dialog is cancelled or the import fails, so flightPlan is only
            // used after ImportWaylineFromFile has returned true.
            if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK || !WayLineHelper.ImportWaylineFromFile(dialog.FileName, out flightPlan))
                return;

            // The wayline is named after the chosen file without its extension; for example,
            // "survey.kml" gives the name "survey".
            flightPlan.Name = Path.GetFileNameWithoutExtension(dialog.FileName);
            flightPlan.Id = 0;
            WayLine wayLine = new WayLine(flightPlan)
            {
                Name = flightPlan.Name
            };
            // Runs before the save, so whatever this call changes in the wayline's missions is
            // part of what gets stored.
            WayLineHelper.RefreshMissionsByEfEty(wayLine);

            try
            {
                if (await SystemEnvir.DataProvider.AddWayLine(SystemEnvir.UserName, wayLine))
                {
                    CollectionViewModel.Collection.Add(wayLine);
                    SelectedWayLine = wayLine;
                    // Cleared after the save succeeds, so the newly stored wayline does not show
                    // as having unsaved changes.
                    wayLine.IsModified = false;
                }
            }
            catch (Exception ex)
            {
                LogHelper.MainLog.Error(ex);
                PrireRaMessageBox.Show(App.LangMgr.GetResource("M_Tip_SaveFail"));
            }
        }

        private async void ExecuteAddWaylineDBCommand()
        {
            Helpers.LogHelper.MainLog.Debug(nameof(ExecuteAddWaylineDBCommand));
            if (IsAccessingDB)
                return;//正在操作数据库，不允许第二次操作

            // Passes 1 because this command adds exactly one waypoint; a true result aborts the
            // command before the flag is set.
            if (InterruptIfWpCountOverMaxLimited(1))
                return;

            IsAccessingDB = true;
            // The counter is reset to the current wayline count and then pre-incremented in the
            // name, so with 3 existing waylines the new name ends in 4.
            _indexCode = CollectionViewModel.Collection.Count;
            WayLine wayLine = new WayLine()
            {
                Name = string.Format("{0}{1}"
                , App.LangMgr.GetResource("M_FlightPlanViewModel2_航线")
                , ++_indexCode)
            };

            double lat = this.MapView.Position.Lat;
            double lng = this.MapView.Position.Lng;
            // The map centre is converted from GCJ02 to WGS84 before it is stored, so the waypoint
            // keeps WGS84 coordinates.
            MyGMapControl.ConverterLatLng(ref lat, ref lng, GpsDataType.GCJ02, GpsDataType.WGS84);
            wayLine.SubItems.Add(new MissionEx() { ActionType = FlightActionType.GoTo, Altitude = 50.0f, Latitude = lat, Longitude = lng, Name = App.LangMgr.GetResource(FlightActionType.GoTo.ToString()) });

            try
            {
                if (await SystemEnvir.DataProvider.AddWayLine(SystemEnvir.UserName, wayLine))
                {
                    CollectionViewModel.Collection.Add(wayLine);
                    SelectedWayLine = wayLine;
                    wayLine.IsModified = false;
                }
            }
            catch (Exception ex)
            {
                Helpers.LogHelper.MainLog.Error(ex);
                PrireRaMessageBox.Show(App.LangMgr.GetResource("M_Tip_SaveFail"));
            }
            // Reached whether the save returned true or false or threw and was caught, so later
            // commands are not locked out.
            IsAccessingDB = false;
        }

        private async void ExecuteDeleteWaylineDBCommand()
        {
            LogHelper.MainLog.Debug(nameof(ExecuteDeleteWaylineDBCommand));
            if (IsAccessingDB)
                return;//正在操作数据库，不允许第二次操作

            IsAccessingDB = true;

            // A wayline must be selected to start, but the loop below deletes every entry in
            // SelectedWayLines.
            if (SelectedWayLine != null)
            {
                if (PrireRaMessageBox.Show(App.LangMgr.GetResource("M_Tip_AreYouSureToDeleteSelectedWayLines"), App.LangMgr.GetResource("MsgTitle_Information"), PrireraMessageBoxButton.YesNo, PrireraMessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    // The loop walks from last to first. If removing a wayline also drops it from
                    // SelectedWayLines, the indices still to be visited stay valid.
                    for (int i = SelectedWayLines.Count - 1; i >= 0; --i)
                    {
                        WayLine wl = SelectedWayLines[i] as WayLine;
                        // The selection is cleared before the delete, so the view never keeps a
                        // wayline that is about to be disposed.
                        if (SelectedWayLine == wl)
                            SelectedWayLine = null;
                        try
                        {
                            wl.IsModified = false;
                            if (await SystemEnvir.DataProvider.DeleteWayLine(SystemEnvir.UserName, wl))
                            {
                                CollectionViewModel.Collection.Remove(wl);
                                // The missions and the wayline are disposed only after the
                                // database confirms the delete.
                                foreach (IMissionOnMap mission in wl.SubItems)
                                {
                                    MissionEx m = mission as MissionEx;
                                    if (m != null)
                                        m.Dispose();
                                }
                                wl.IsModified = false;
                                wl.Dispose();
                            }
                        }
                        catch (Exception ex)
                        {
                            // A busy database gets its own message; any other failure is shown as
                            // a save failure.
                            if (CheckIfOccupiedOfDB(ex))
                            {
                                PrireRaMessageBox.Show(App.LangMgr.GetResource("M_Tip_DataBaseOccupied"));
                            }
                            else
                            {
                                PrireRaMessageBox.Show(App.LangMgr.GetResource("M_Tip_SaveFail"));
                            }

                            LogHelper.MainLog.Error(ex);
                            // Stops at the first failure. Waylines already deleted stay deleted,
                            // and the rest are left untouched.
                            break;
                        }
                    }
                }
            }
            else
                PrireRaMessageBox.Show(App.LangMgr.GetResource("M_ChooseWayline"));
            IsAccessingDB = false;
        }
    }
}
