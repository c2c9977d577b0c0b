/*
 * Links the flight plan tool control to whichever copter is selected. It lists the stored plans,
 * writes a wayline to the copter, reads the copter's mission list back into a new WayLine with map
 * markers, and starts a wayline after a slider confirmation dialog. Each method takes a snapshot
 * of SelectedCopterEty when it begins. When no copter is selected, each method does nothing, apart
 * from the plan listing, which shows a message.
 */
using System;
using System.Collections.Concurrent;
using System.Data;
using System.Linq;
using System.Windows;
using PrireRa.IndustryToolDesktop.Actions;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Managers;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.Views;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using GMap.NET;
using Newtonsoft.Json;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    public partial class FlightControlViewModel2 : MapAndCopterRefViewModelBase2
    {
        /// <summary>
        /// The popup flag is set before the load. An exception from the load is logged and shown as
        /// a message, so it does not escape this async void method.
        /// </summary>
        async private void RequestWaylineListForFlightPlanToolControl()
        {
            LogHelper.MainLog.Debug(nameof(RequestWaylineListForFlightPlanToolControl));

            // The local copy keeps the work on the same copter even if the selection changes
            // during the await.
            var selectedCopterOnlyEty = SelectedCopterEty;

            if (null != selectedCopterOnlyEty)
            {
                selectedCopterOnlyEty.IsShowImportWayLinePopup = true;

                try
                {
                    await this.CollectionViewModelOfFlightPlan.RaiseFirstRequestDataAsync();

                    // True only when the first request returned at least one plan.
                    HasFlightPlanToSelect = this.CollectionViewModelOfFlightPlan.Collection.Count > 0;
                    RaisePropertyChanged(nameof(HasFlightPlanToSelect));
                }
                catch (Exception ex)
                {
                    LogHelper.MainLog.Error(ex);

                    PrireRaMessageBox.Show(
                        App.LangMgr.GetResource("ReadPlanTipDatabaseIsEmpty"),
                        "");
                }
            }
            else
            {
                PrireRaMessageBox.Show(
                    App.LangMgr.GetResource("SelectedCopterTip"),
                    "");
            }
        }

        /// <summary>
        /// The resets below run once the write task completes. The method does not inspect any
        /// result from WriteWayline.
        /// </summary>
        async public void WriteWaylineToMemoryForFlightPlanToolControl(WayLine srcWayLine)
        {
            var selectedCopterOnlyEty = SelectedCopterEty;

            if (null != selectedCopterOnlyEty)
            {
                LogHelper.MainLog.Debug(nameof(FlightControlViewModel2) + "." + nameof(WriteWayline) + ", CopterModel.Name: " + selectedCopterOnlyEty.Name + ".");

                await WriteWayline(selectedCopterOnlyEty, srcWayLine, false, false);

                selectedCopterOnlyEty.IsWaylineFromSimpleAction = false;
                selectedCopterOnlyEty.CopterMapContext.HasLinkedHomeMarkToTakeOffMark = false;
                selectedCopterOnlyEty.MissionQueueManager.ResetWorkResult();
            }
        }

        async public void ReadWaylineToMemoryForFlightPlanToolControl()
        {
            var selectedCopterOnlyEty = SelectedCopterEty;

            if (null != selectedCopterOnlyEty)
            {
                var copterOnly = selectedCopterOnlyEty.Copter;
                if (null != copterOnly)
                {
                    // Assigning the property to itself re-runs its setter and anything that setter
                    // triggers.
                    IsShowWaylineOnMap = IsShowWaylineOnMap; // trigger data flow if possible.

                    // The old wayline is kept so its markers can be removed after the new one is
                    // shown. On a failed read, WayLine stays null and the old line is not put
                    // back.
                    var oldWl = selectedCopterOnlyEty.WayLine;
                    selectedCopterOnlyEty.WayLine = null;
                    // Blocks further reads while this one runs. It is re-enabled after the read
                    // whether or not the read succeeded.
                    selectedCopterOnlyEty.IsEnabledReadWpList = false;

                    var result = await copterOnly.ReadMissionListAsync();

                    if (result.Type == PrireRa.Copters.MissionReadWriteResultType.Succeeded)
                    {
                        // The action list is fetched from the container only on the first
                        // successful read, then cached.
                        this.actionList = this.actionList ?? SimpleIoc.Default.GetInstance<ActionList>();

                        var wlNew = new WayLine();

                        foreach (var item in result.Missions)
                        {
                            // Null items and items with Sequence 0 are skipped.
                            if (null != item && item.Sequence != 0)
                            {
                                // Action items with a zero latitude or a zero longitude are
                                // dropped. For example, latitude 0 with longitude 120 is skipped.
                                if (item.Command == PrireRa.Copters.FlightCommand.Action && (item.Latitude == 0 || item.Longitude == 0))
                                {
                                    continue;
                                }

                                var model = new MissionEx(item);

                                // When the action list has an entry of the same ActionType, that
                                // entry supplies the mapped flight action type.
                                var matchedAction = this.actionList.FirstOrDefault(_ => _.ActionType == model.ActionType);
                                if (null != matchedAction)
                                {
                                    model.ActionType = matchedAction.ReturnMatchedFlightActionType();
                                }

                                // Waypoint actions receive the mission's position and sequence so
                                // that the action matches its mission.
                                if (model.Action is WaypointActionBase wpAction)
                                {
                                    wpAction.Altitude = model.Altitude;
                                    wpAction.Longitude = model.Longitude;
                                    wpAction.Latitude = model.Latitude;
                                    wpAction.Sequence = model.Sequence;
                                }

                                // GoTo actions stay unnamed; every other action gets its name from
                                // a language resource lookup.
                                model.Name = (model.Action is GoToAction) ? string.Empty : App.LangMgr.GetResource(string.Format("EC_DefaultWaylineTitile1", model.ActionType));

                                wlNew.SubItems.Add(model);
                            }
                        }

                        var missions = wlNew.SubItems.Cast<PrireRa.Copters.IMission>().ToList();
                        // The queue manager receives the same mission objects that make up the new
                        // wayline.
                        selectedCopterOnlyEty.MissionQueueManager.SetMissions(missions);

                        // The wayline is revised before it is assigned, so anything that observes
                        // WayLine sees the revised line.
                        this.ReviseWayLine(selectedCopterOnlyEty, wlNew);
                        selectedCopterOnlyEty.WayLine = wlNew;

                        // Markers are swapped from the old wayline to the new one, then their
                        // connection state is refreshed for this copter.
                        this.RemoveFlightPlanMarkersForCopterModel(oldWl);
                        this.AddFlightPlanMarkersForCopterModel(selectedCopterOnlyEty);
                        this.HandleMarkerConnectStatusForOneCopter(selectedCopterOnlyEty, true);
                    }

                    // Runs the setter again now that WayLine has changed, including after a failed
                    // read.
                    IsShowWaylineOnMap = IsShowWaylineOnMap;
                    selectedCopterOnlyEty.IsEnabledReadWpList = true;
                }
            }
        }

        async private void StartWaylineForFlightPlanToolControl(UIElement e)
        {
            var selectedCopterOnlyEty = SelectedCopterEty;

            if (null != selectedCopterOnlyEty)
            {
                var srcWindow = Window.GetWindow(e);
                // An element that is not inside a window gives nothing to show the dialog over, so
                // the method stops.
                if (null == srcWindow)
                {
                    return;
                }

                var ownerWin = srcWindow.Owner;
                // The dialog uses the window's owner when there is one, so it belongs to the main
                // window rather than to the tool window.
                if (null != ownerWin)
                {
                    srcWindow = ownerWin;
                }

                var dialogRes = ShowWinToExecuteWithSlider(selectedCopterOnlyEty, srcWindow);
                // The wayline starts only when the dialog returns true; false or null means it was
                // cancelled.
                if (true == dialogRes)
                {
                    await StartWayline(selectedCopterOnlyEty);
                }
            }
        }
    }
}
