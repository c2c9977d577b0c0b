/*
 * Handlers for editing the copter list and commanding the selected copter: opening the landing
 * gear, rebooting the autopilot, adding a copter, selecting an editing copter and deleting
 * selected copters. The add and select handlers follow the same sequence: show the connection
 * window, build a CopterModel, run the examining dialog for an EHCopter, assign CopterId and Name,
 * then register the model, initialise it, add its map markers, sort the list and refresh marker
 * visibility. All handlers share SelectedCopter, SelectedCopterEty, CollectionViewModel and
 * SystemEnvir.DataProvider, so the order of those assignments decides which model the later steps
 * act on.
 */
using PrireRa.Copter.ClientSdk;
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Managers;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.Views;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    public partial class FlightControlViewModel2 : MapAndCopterRefViewModelBase2
    {
        /// <summary>
        /// Acts only when the selected copter is an EHCopter; any other type or no selection
        /// returns without a message.
        /// </summary>
        private async void OnExecOpenLandGearAsync()
        {
            var copter = SelectedCopter as EHCopter;
            if (copter == null)
            {
                return;
            }
            // The flag stays false for the whole gear call plus one more second, so the feet
            // commands can't be sent again in between.
            IsCanOperationTheFeet = false;
            await copter.OpenLandGear(null);
            await Task.Delay(1000);
            IsCanOperationTheFeet = true;
        }

        private async void OnExecOpreationAutopilot()
        {
            var copter = SelectedCopterEty?.Copter;
            // A reboot is offered only while the copter is locked; an unlocked copter or no
            // selection returns before the question is asked.
            if (copter == null || copter.IsUnlocked)
            {
                return;
            }
            var prireraMessageBoxResult = PrireRaMessageBox.Show(App.LangMgr.GetResource("Reboot_Autopilot"),
                  string.Empty,
                  image: PrireraMessageBoxImage.Question,
                  btnResult: PrireraMessageBoxButton.YesNo);
            if (prireraMessageBoxResult == MessageBoxResult.Yes)
            {
                await copter.RebootAsync(false);
            }
        }

        private async void AddNewCopterModelAndMarkersInDABAsync(UIElement e)
        {
            LogHelper.MainLog.Debug("Try to initialize a new copter");
            // Dialogs are parented to the owner window when there is one, so they centre on the
            // top-level window rather than a child window.
            Window window = Window.GetWindow(e);
            if (window.Owner != null)
            {
                window = window.Owner;
            }
            ConnectionViewModel2 connectionVm;
            bool? result = ShowWinToConnectNewCopter(window, out connectionVm);

            if (result == true)
            {
                CopterModel copterModel = CreateCopterModel(connectionVm);//创建无人机的UI和控制类
                if (copterModel.Copter is EHCopter)
                {
                    // Only EHCopter models get the examining dialog; for other types the
                    // connection dialog's true result stands.
                    result = ShowWinToWaitExaminingCopter(copterModel, window);//建立连接
                }
                if (result == true)
                {
                    // CopterId falls back to a fresh GUID when the copter reports no UniqueId, so
                    // every added model has a non-empty id.
                    copterModel.CopterId = (string.IsNullOrEmpty(copterModel.Copter.UniqueId) ? Guid.NewGuid().ToString() : copterModel.Copter.UniqueId);
                    if (copterModel.Copter is EHCopter)
                    {
                        if (!string.IsNullOrEmpty(copterModel.RequestCopterID))
                        {
                            copterModel.Name = copterModel.RequestCopterID;
                        }
                        else
                        {
                            string copterId2 = copterModel.CopterId;
                            // Uses the last six characters of the id, e.g. an id ending in
                            // "A1B2C3" gives "EHA1B2C3"; the id must be at least six characters
                            // long, which a GUID string (36) always is.
                            copterModel.Name = "EH" + copterId2.Substring(copterId2.Length - 6, 6);
                        }
                    }

                    try
                    {
                        if (await SystemEnvir.DataProvider.IsExisted(copterModel.CopterId))//数据库有,说明是访客模式加入的,连接一样
                        {
                            CopterModel copterModel2 = CollectionViewModel.FindShowedCopter(copterModel.CopterId);//id一致
                            // When the copter is already displayed, the existing model is kept and
                            // takes over the new connection, parameters and load controllers, so
                            // the list keeps a single entry for that id.
                            if (copterModel2 != null)//idCache中有该无人机
                            {
                                copterModel2.ConnectParam = copterModel.ConnectParam;
                                copterModel2.Copter = copterModel.Copter;
                                copterModel2.RequestCopterID = copterModel.RequestCopterID;
                                copterModel2.FSParamsCache = copterModel.FSParamsCache;
                                // The old load controllers are cleared before the new ones are
                                // copied, and the first copied one becomes the selection, or null
                                // if none were created.
                                copterModel2.LoadControlViewModels.Clear();
                                foreach (LoadControlViewModelBase loadControlViewModel in copterModel.LoadControlViewModels)
                                {
                                    copterModel2.LoadControlViewModels.Add(loadControlViewModel);
                                }
                                copterModel2.SelectedLoadControlViewModel = copterModel2.LoadControlViewModels.FirstOrDefault();

                                // Copter is detached before Dispose so the temporary model no
                                // longer refers to the connection now held by copterModel2.
                                copterModel.Copter = null;
                                copterModel.Dispose();
                                // If the reused model is already the selection, SelectedCopter is
                                // pointed at its new connection explicitly before
                                // SelectedCopterEty is reassigned.
                                if (copterModel2 == SelectedCopterEty)
                                {
                                    SelectedCopter = copterModel2.Copter;
                                }
                                InitCopterModel(copterModel2);
                                this.SelectedCopterEty = copterModel2;
                            }
                            else
                            {
                                CollectionViewModel.Collection.Add(copterModel);
                                SelectedCopterEty = copterModel;
                                InitCopterModel(SelectedCopterEty);
                                LogHelper.MainLog.Debug("Add a new copter to list view!");
                            }
                        }
                        else
                        {
                            // The model is listed and selected only when AddDrone reports success;
                            // otherwise the steps below run on whatever was selected before.
                            if (await SystemEnvir.DataProvider.AddDrone(SystemEnvir.UserName, copterModel))
                            {
                                CollectionViewModel.Collection.Add(copterModel);
                                SelectedCopterEty = copterModel;
                                InitCopterModel(SelectedCopterEty);
                                LogHelper.MainLog.Debug("Add a new copter to list view!");
                            }
                        }
                        // These steps use SelectedCopterEty, so they must follow the selection
                        // assignments in the branches above.
                        AddMarkersForCopterModel(SelectedCopterEty);
                        CollectionViewModel.Collecttion_Sort();
                        HandleMarkersVisibilityIfConnectedChanged();
                        if (SelectedCopterEty.Copter.IsUnlocked)
                        {
                            // An unlocked copter is already armed, so its home marker is refreshed
                            // at once with true.
                            SelectedCopterEty.UpdateHomeMarkerIfNeeded(true);
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.MainLog.Error(ex);
                        PrireRaMessageBox.Show(App.LangMgr.GetResource("Initial_copter_error"), "", PrireraMessageBoxButton.Close, PrireraMessageBoxImage.Information);
                        // Any failure while registering disposes the new model the same way as a
                        // rejected examining dialog.
                        await DisposeCopterModel(copterModel, false);
                    }
                }
                else
                {
                    await DisposeCopterModel(copterModel, false);
                }
            }
        }

        private async void DeleteEditingCopter()
        {
            LogHelper.MainLog.Debug("执行删除无人机事件");
            // The multi-selection is read as an IList; if it is not one, models is null and the
            // "not selected" message is shown.
            var items = SelectedCopterEties as IList;
            // Copying into a List keeps the loop independent of removals from
            // CollectionViewModel.Collection.
            var models = items?.Cast<CopterModel>()?.ToList<CopterModel>();
            if (models == null || !models.Any())
            {
                PrireRaMessageBox.Show(App.LangMgr.GetResource("Not_selected_copter"), "", PrireraMessageBoxButton.Close, PrireraMessageBoxImage.Information);
                return;
            }
            if (PrireRaMessageBox.Show(App.LangMgr.GetResource("Confirm_delete_copter"), App.LangMgr.GetResource("Wait_Pls"), PrireraMessageBoxButton.YesNo, PrireraMessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                try
                {
                    // Walks the copies from last to first; each model is handled on its own, and a
                    // thrown exception stops the loop with the remaining models kept.
                    for (int index = models.Count - 1; index >= 0; index--)
                    {
                        var model = models[index];
                        // Models connected through authorisation are skipped with a message naming
                        // them; they must be disconnected before they can be deleted.
                        if (!model.IsConnectedFromAuthorized)
                        {
                            if (model.Copter != null)
                            {
                                RemoveMarkersForCopterModel(model);
                                RemoveFlightPlanMarkersForCopterModel(model.WayLine);
                                // Database record logging is switched off before the model is
                                // disposed with true.
                                model.IsEnabledDbRecordLog = false;
                                await DisposeCopterModel(model, true);
                            }
                            // A model without a live copter skips marker removal and disposal but
                            // is still removed from the list, the id cache and the database, in
                            // that order.
                            CollectionViewModel.Collection.Remove(model);
                            CollectionViewModel.ClearFromCache(model.CopterId);
                            await SystemEnvir.DataProvider.DeleteDrone(SystemEnvir.UserName, model);
                        }
                        else
                        {
                            PrireRaMessageBox.Show(string.Format(App.LangMgr.GetResource("Delete_before_disconnect"), model.Name), "", PrireraMessageBoxButton.Close, PrireraMessageBoxImage.Information);
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.MainLog.Error(ex);
                    PrireRaMessageBox.Show(App.LangMgr.GetResource("Initial_copter_error"), "", PrireraMessageBoxButton.Close, PrireraMessageBoxImage.Information);
                }
            }
            // Indexes and marker visibility are refreshed even when the user answered No.
            CollectionViewModel.UpdateIndex();
            HandleMarkersVisibilityIfConnectedChanged();
        }

        /// <summary>
        /// Same connection and examination steps as adding a copter, but the database lookup and
        /// listing are left to SelectEditingCopter, and the temporary model is disposed once its
        /// result is selected.
        /// </summary>
        private async void OnExecOpreationSelectCopter(FrameworkElement e)
        {
            try
            {
                LogHelper.MainLog.Debug("Call OnExecOpreationSelectCopter()");
                var window = Window.GetWindow(e);
                if (window.Owner != null)
                {
                    window = window.Owner;
                }
                ConnectionViewModel2 connectionViewModel;
                bool? result = ShowWinToConnectNewCopter(window, out connectionViewModel);
                if (result == true)
                {
                    CopterModel copterModel = CreateCopterModel(connectionViewModel);
                    if (copterModel.Copter is EHCopter)
                    {
                        // Unlike the add path, the examining dialog is called with a third
                        // argument of true.
                        result = this.ShowWinToWaitExaminingCopter(copterModel, window, true);
                    }
                    if (result == true)
                    {
                        string copterId = (!string.IsNullOrEmpty(copterModel.Copter.UniqueId) ? copterModel.Copter.UniqueId : Guid.NewGuid().ToString());
                        copterModel.CopterId = copterId;
                        // A RequestCopterID leaves Name unchanged here, whereas the add path
                        // copies RequestCopterID into Name.
                        if (copterModel.Copter is EHCopter && string.IsNullOrEmpty(copterModel.RequestCopterID))
                        {
                            string copterId2 = copterModel.CopterId;
                            copterModel.Name = "EH" + copterId2.Substring(copterId2.Length - 6, 6);
                        }
                        CopterModel editingCopter = await SelectEditingCopter(copterModel);
                        SelectedCopter = editingCopter.Copter;
                        // The selected entry is the displayed model found by the same copterId,
                        // which is not the temporary copterModel disposed next.
                        SelectedCopterEty = CollectionViewModel.FindShowedCopter(copterId);
                        // Disposal comes after SelectedCopter has been set from the editing
                        // copter, and before the displayed model is initialised and given markers.
                        await DisposeCopterModel(copterModel, false);
                        InitCopterModel(SelectedCopterEty);
                        LogHelper.MainLog.Debug("AddMarkersForCopterModel(SelectedCopterEty)!");
                        AddMarkersForCopterModel(SelectedCopterEty);
                        CollectionViewModel.Collecttion_Sort();
                        HandleMarkersVisibilityIfConnectedChanged();
                        if (SelectedCopterEty.Copter.IsUnlocked)
                        {
                            SelectedCopterEty.UpdateHomeMarkerIfNeeded(true);
                        }
                    }
                    else
                    {
                        await DisposeCopterModel(copterModel, false);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures in any step, including SelectEditingCopter, are logged and reported
                // with the same initial-copter error message.
                LogHelper.MainLog.Error(ex);
                PrireRaMessageBox.Show(App.LangMgr.GetResource("Initial_copter_error"), "", PrireraMessageBoxButton.Close, PrireraMessageBoxImage.Information);
            }
        }
    }
}
