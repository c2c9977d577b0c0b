/*
 * Handles messenger messages and UI events for the flight-control view model: it tears down a
 * copter that switches to playback, swaps the copter list when the login state changes, offers
 * reconnection after a network loss, and sends a guided fly-to command from the go marker. All of
 * them act on the shared CollectionViewModel.Collection, and the go-marker handler also reads and
 * updates _goMarker, _lineTargetMarker and preMouseDown. Methods that return async void catch
 * exceptions themselves or let them reach the dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using PrireRa.CommercialServices.Models;
using PrireRa.Copter.ClientSdk;
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Actions;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Managers;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.Views;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GMap.NET;
using GMap.NET.WindowsPresentation;
using Microsoft.Win32;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    public partial class FlightControlViewModel2 : MapAndCopterRefViewModelBase2
    {
        private async void StopToPlayBack(StopToPlayBackCopterMvvmMsg msg)
        {
            // Shutdown order: logging to the database is turned off before the disconnect, then
            // both report uploaders are stopped, then the model is disposed. The model is removed
            // from the collection and the cache even when it has no copter.
            CopterModel copterModel = msg.CopterModel;
            ICopter copter = copterModel.Copter;
            if (copter != null)
            {
                copterModel.IsEnabledDbRecordLog = false;
                await copter.DisconnectAsync();
                copterModel.UCloudReportUploader.StopProcess();
                copterModel.PrireRaServerReportUploader.StopProcess();
                copterModel.Dispose();
            }

            CollectionViewModel.Collection.Remove(copterModel);
            CollectionViewModel.ClearFromCache(copterModel.CopterId);
        }

        private async void OnLoginStateChanged(LoginStateChangedMvvmMsg msg)
        {
            // The login button stays disabled while copters are removed and listening starts, and
            // is re-enabled afterwards even if an exception was logged.
            IsAllowedLoginBtnEnabled = false;

            try
            {
                LogHelper.MainLog.Debug($"OnLoginStateChanged(IsLogined = {msg.IsLogined})");

                if (msg.IsLogined)
                {
                    // After a login, copters not connected through the authorized path are
                    // dropped, and the login manager starts listening for the account's copter
                    // list.
                    var copters = CollectionViewModel.Collection.Where(m => !m.IsConnectedFromAuthorized).ToList();
                    await RemoveFromCollection(copters);

                    var loginManager = LoginManager;
                    loginManager?.StartListeningingCopterList();
                }
                else
                {
                    // After a logout, only copters that came through the authorized path are
                    // dropped.
                    var copters = CollectionViewModel.Collection.Where(m => m.IsConnectedFromAuthorized).ToList();
                    await RemoveFromCollection(copters);

                }
            }
            catch (Exception e)
            {
                LogHelper.MainLog.Error(e);
            }

            IsAllowedLoginBtnEnabled = true;
        }

        public async void OnEventReceivedNetDisconnected(MainFrameWinEventArgs e)
        {
            try
            {
                await Task.Delay(5);

                // While _isShowingReconncetView is set, any further call returns without
                // collecting copters or queueing another window.
                if (_isShowingReconncetView) return;

                _isShowingReconncetView = true;

                // Only copters not connected through the authorized path are offered for
                // reconnection, and nothing is shown if there are none.
                var copterList =
                    CollectionViewModel.Collection.Where(m => !m.IsConnectedFromAuthorized).ToList();

                if (copterList.Any())
                {
                    RunOnUIThread(() =>
                    {
                        ShowWinToReconnectCopters(copterList,
                            Window.GetWindow(this.MapView));
                    });
                }

                _isShowingReconncetView = false;
            }
            catch (Exception ex)
            {
                LogHelper.MainLog.Fatal(ex);
            }
        }

        private async void OnGoMarkerConfirmClicked(object sender, RoutedEventArgs e)
        {
            // Returns early when guided mode is not allowed or no selected copter is in a state
            // that allows it. Touch capture is not released on these early returns.
            if (!IsAllowedGuided || !IsAllowedGuidedState(out var copterModel, out var copterShared))
            {
                return;
            }

            var element = sender as FrameworkElement;

            if (element == null)
            {
                return;
            }

            if (_goMarker != null)
            {
                bool isHandled = false;

                if (e is TouchEventArgs)
                {
                    IsShowedGoMarker = false;
                }

                IsGoMarkerSimple = copterModel.SelectedSimpleAction is EasyMultiPointSimpleActionViewModel;

                // The unset-go-point message is sent at most once per second. For example, a click
                // at 0 s sends it and a click at 0.4 s skips it. If a receiver marks it handled,
                // the fly-to is skipped.
                if ((DateTime.Now - preMouseDown).TotalMilliseconds > 1000)
                {
                    preMouseDown = DateTime.Now;

                    var unSetGoPointMsg = new UnSetGoPointMvvmMsg(SelectedCopterEty, true);
                    MessengerInstance.Send<UnSetGoPointMvvmMsg>(unSetGoPointMsg);

                    if (unSetGoPointMsg.IsHandled)
                    {
                        isHandled = true;
                    }
                }

                if (isHandled == false)
                {
                    var mapContext = copterModel.CopterMapContext;
                    mapContext.TargetMarker.Position = _goMarker.Position;

                    var targetShape = mapContext.TargetMarker.Shape;

                    if (targetShape != null)
                    {
                        targetShape.Visibility = Visibility.Visible;
                    }

                    // The two points of the target line run from the copter's current position to
                    // the new target.
                    _lineTargetMarker.Points[0] = mapContext.CopterMarker.Position;
                    _lineTargetMarker.Points[1] = mapContext.TargetMarker.Position;
                    _lineTargetMarker.RegenerateShape(((GMapMarker) _lineTargetMarker).Map);
                    IsShowedLineTargetMarker = true;

                    double lat = _goMarker.Position.Lat;
                    double lng = _goMarker.Position.Lng;

                    // The marker is in GCJ-02 map coordinates, and the copter is sent WGS-84, so
                    // the values are converted in place.
                    MyGMapControl.ConverterLatLng(ref lat, ref lng, GpsDataType.GCJ02, GpsDataType.WGS84);

                    // Mission queue monitoring and any active emergency hover are stopped so they
                    // do not compete with the guided command.
                    copterModel.MissionQueueManager?.StopMonitor();

                    if (copterShared.IsEmergencyHoverActive)
                    {
                        copterShared.StopEmergencyHover();
                    }

                    float altitude = copterModel.AltitudeForGuided;

                    // Inside the geo-guard area, the monitor is paused for this flight. Outside
                    // it, the target is replaced by the point returned by FixFlyToPoint, and a
                    // paused monitor is resumed.
                    if (copterModel.GeoGuardMonitor.IsEnabled)
                    {
                        var targetLatLng = new PointLatLng(lat, lng);

                        if (copterModel.GeoGuardMonitor.IsInArea(targetLatLng))
                        {
                            if (!copterModel.GeoGuardMonitor.IsPaused)
                            {
                                await copterModel.GeoGuardMonitor.PasueAsync();
                            }
                        }
                        else
                        {
                            copterModel.GeoGuardMonitor.FixFlyToPoint(targetLatLng, out PointLatLng fixedLatLng);
                            lat = fixedLatLng.Lat;
                            lng = fixedLatLng.Lng;

                            if (copterModel.GeoGuardMonitor.IsPaused)
                            {
                                copterModel.GeoGuardMonitor.Continue();
                            }
                        }
                    }

                    // Records the altitude actually used for this guided command.
                    copterModel.AltitudeForGuidedTemp = altitude;

                    if (copterShared.ApType == ApType.VTOL)
                    {
                        // For VTOL airframes the command is chosen by the Tag of the clicked
                        // element. A Tag that matches none of the checked values sends no command.
                        string tag = element.Tag as string;

                        if (tag == null)
                        {
                            await copterShared.FlyToAsync(lat, lng, altitude);
                        }
                        else if (tag == "" || tag == "")
                        {
                            await copterShared.FlyToAsync(lat, lng, altitude);
                        }
                        else if (tag == "")
                        {
                            await copterShared.FlyToAsync(lat, lng, altitude);
                        }
                    }
                    else
                    {
                        await copterShared.FlyToAsync(lat, lng, altitude);

                        // The total distance is measured from the copter's current 3D position to
                        // the target, and progress is reset to zero for the new leg.
                        copterModel.GuidedTotalStretch = MyGMapControl.CalcDistance(copterShared.Latitude,
                            copterShared.Longitude, copterShared.Altitude, lat, lng, altitude);
                        copterModel.GuidedStretch = 0;
                    }

                    MapView.StopManipulating = false;

                    LogHelper.MainLog.Debug(string.Format("", lat, lng, altitude));
                }
            }

            // A touch confirm has its touch capture released on the clicked element once handling
            // is done.
            if (e is TouchEventArgs touchEventArgs)
            {
                element.ReleaseTouchCapture(touchEventArgs.TouchDevice);
            }
        }
    }
}
