/*
 * Lets the user build a multi-point waypoint route for one copter by clicking on the map, then
 * sends it to be written to the copter. Each SetGoPointMvvmMsg adds a MissionEx, a map marker and
 * a route point to CurrentWayLine. A click on the GO marker (UnSetGoPointMvvmMsg) turns the
 * collected points into a write request. WritedWayLineDoneMvvmMsg reports the result of that
 * write. ClearAndReset takes the markers and route line off the map; it runs after a failed write,
 * and after a successful one only on a new-FCS EHCopter.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using log4net;
using PrireRa.CommercialServices.Models;
using PrireRa.CommericalServices.SQLiteDataAccess.EntityFramework;
using PrireRa.Copter.ClientSdk;
using PrireRa.Copters;
using PrireRa.Geography;
using PrireRa.IndustryToolDesktop.Managers;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.Views;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using PrireRa.Geography;
using PrireRa.IndustryToolDesktop.Models;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    public class EasyMultiPointSimpleActionViewModel : SimpleWaypointActionViewModelBase
    {
        #region Commands

        private ICommand _CancleActionCommand;
        
        public ICommand CancleActionCommand
        {
            get
            {
                // The command is created once on first read and cached. Cancelling deselects this
                // action on the copter model, so the handlers below stop reacting, because they
                // all require SelectedSimpleAction == this.
                return _CancleActionCommand ?? (_CancleActionCommand = new RelayCommand(() =>
                {
                    CopterModel.SelectedSimpleAction = null;
                    MessengerInstance.Send(new DesireToHideGOMarkerMvvmMsg());
                }));
            }
        }
        #endregion

        #region Constructors

        public EasyMultiPointSimpleActionViewModel()
        {

            // All three handlers receive every message of their type and filter by copter model
            // themselves. Dispose removes these registrations.
            MessengerInstance.Register<SetGoPointMvvmMsg>(this, OnSetGoPoint);
            MessengerInstance.Register<UnSetGoPointMvvmMsg>(this, OnUnSetGoPoint);
            MessengerInstance.Register<WritedWayLineDoneMvvmMsg>(this, OnWritedWayLineDone);
            // The route line belongs to CurrentWayLine and is created here once. ClearAndReset
            // only empties it, so it is reused for every new route.
            CurrentWayLine.Route = new AirlineGMapRoute(2, LINE_BRUSH, 1, CurrentWayLine);
        }

        #endregion

        #region Method
        public override void Dispose()
        {
            base.Dispose();
            MessengerInstance.Unregister(this);
        }

        public override void OnLoadUI()
        {
        }

        public override void OnUnloadUI()
        {
        }

        public override void ClearAndReset()
        {

            // Walks backwards so that RemoveAt does not shift the indexes still to be visited. An
            // entry is removed from SubItems only when it is a MissionEx whose marker is attached
            // to a map; any other entry stays in the list.
            for (int i = CurrentWayLine.SubItems.Count - 1; i >= 0; i--)
            {
                var route = CurrentWayLine.SubItems[i] as MissionEx;
                if (route == null)
                {
                    continue;
                }
                var marker = route.GMapMarker;
                if (marker == null)
                {
                    continue;
                }

                var map = marker.Map;
                if (map == null)
                {
                    continue;
                }
                map.Markers.Remove(marker);
                CurrentWayLine.SubItems.RemoveAt(i);
            }
            // Takes the route line off the map before clearing its points, so it can be added
            // again by the next SetGoPoint.
            var map1 = CurrentWayLine.Route.Map;
            if (map1 != null)
            {
                map1.Markers.Remove(CurrentWayLine.Route);
            }
            CurrentWayLine.Route.Clear();
        }
        #endregion

        #region Private Method
        private void OnSetGoPoint(SetGoPointMvvmMsg msg)
        {
            // Reacts only to clicks for this view model's copter while this action is the selected
            // one.
            if (msg.CopterModel == CopterModel
                && CopterModel.SelectedSimpleAction == this)
            {
                var lat = msg.Position.Lat;
                var lng = msg.Position.Lng;
                // The map position is in GCJ02; the mission stores WGS84. The marker and route
                // point below still use the unconverted msg.Position, so they sit where the user
                // clicked.
                MyGMapControl.ConverterLatLng(ref lat, ref lng, GpsDataType.GCJ02, GpsDataType.WGS84);

                // A new point starts at the copter's current altitude with no action.
                var newMe = new MissionEx()
                {
                    Command = FlightCommand.Waypoint,
                    Latitude = lat,
                    Longitude = lng,
                    Name = string.Empty,
                    CopterModelBelongTo = CopterModel,
                    ActionType = FlightActionType.None,
                    Altitude = CopterModel.Copter.Altitude,
                };

                // The marker shape and the mission reference each other: the shape's DataContext
                // is the mission, its Tag is the marker, and the mission's GMapMarker is the
                // marker. The offset places the bottom centre of the shape on the point.
                var me = new MarkOfWayPoint3();
                me.DataContext = newMe;
                var markerEx = new WpGMapMarker(msg.Position)
                {
                    Shape = me,
                    Offset = new Point(-me.Width / 2, -me.Height),
                    MissionEx = newMe,
                };
                me.Tag = markerEx;
                newMe.GMapMarker = markerEx;
                CurrentWayLine.SubItems.Add(newMe);

                var map = CopterModel?.CopterMapContext?.MapView;
                if (map != null)
                {
                    map.Markers.Add(markerEx);

                    CurrentWayLine.Route.Points.Add(msg.Position);
                    // The route line is added to the map once, on the first point; after that its
                    // shape is only regenerated with the new point.
                    if (!map.Markers.Contains(CurrentWayLine.Route))
                    {
                        map.Markers.Add(CurrentWayLine.Route);
                    }
                    else
                    {
                        CurrentWayLine.Route.RegenerateShape(map);
                    }
                }

                var shape = CurrentWayLine.Route?.Shape;
                if (shape != null)
                {
                    // The route is drawn in the copter's colour whenever its shape is a Path.
                    var path = shape as System.Windows.Shapes.Path;
                    if (path != null)
                    {
                        path.Stroke = CopterModel.CopterColor;
                    }
                }
            }
        }

        private void OnUnSetGoPoint(UnSetGoPointMvvmMsg msg)
        {
            // Only a click on the GO marker itself ends point collection. IsHandled tells the
            // sender that this view model has taken the message.
            if (msg.CopterModel == CopterModel
                && CopterModel.SelectedSimpleAction == this
                && msg.IsClickedGOMarker)
            {
                msg.IsHandled = true;
                // No new write is requested while the copter's mission queue is still writing; the
                // user gets a warning instead.
                if (!CopterModel.MissionQueueManager.IsBusyingInWriting)
                {
                    var wayLine = new WayLine();

                    // Each point is passed through CopyMissionEx into a fresh WayLine, so the
                    // request is not built on CurrentWayLine itself.
                    foreach (MissionEx item in this.CurrentWayLine.SubItems)
                    {
                        MissionEx newMe = CopyMissionEx(item);
                        wayLine.SubItems.Add(newMe);
                    }

                    // The request asks for a hover before writing and for automatic execution once
                    // writing is done.
                    MessengerInstance.Send(new TryWritingWayLineFromSimpleActionMvvmMsg()
                    {
                        Source = this,
                        TargetCopterModel = CopterModel,
                        Wayline = wayLine,
                        TryHoverBeforeWriting = true,
                        IsDoneThenAutoExecute = true,
                    });
                }
                else
                {
                    PrireRaMessageBox.Show(App.LangMgr.GetResource("String_949"), "",
                        PrireraMessageBoxButton.Close, PrireraMessageBoxImage.Warning);
                }
            }
        }

        
        private void OnWritedWayLineDone(WritedWayLineDoneMvvmMsg e)
        {
            if (e.RequestSender == this
                && e.SrcCopterModel == CopterModel)
            {
                // After a successful write, the map is cleared only for a new-FCS EHCopter; on
                // other copters the route stays drawn.
                if (e.IsSucceeded == WriteState.Succeed)
                {
                    var copter = e.SrcCopterModel.Copter as PrireRa.Copters.EHCopter;
                    if (copter != null
                        && copter.IsNewFCS)
                    {
                        ClearAndReset();
                    }
                }
                else
                {
                    // On failure the execute button is enabled again, survey mode is turned off
                    // and the map is cleared.
                    IsExecuteButtonEnabled = true;
                    e.SrcCopterModel.IsInSurveyMode = false;
                    ClearAndReset();
                }
            }
        }
        #endregion
    }
}
