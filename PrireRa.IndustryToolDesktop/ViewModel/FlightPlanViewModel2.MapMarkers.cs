/*
 * Lets the user drag flight-plan waypoint markers, favorite-point markers and the desired takeoff
 * home marker across the map with mouse or touch, and adds a mission on a double click or double
 * touch. Each drag follows the same order: a down handler records where inside the shape it was
 * grabbed (_deltaPoint), sets _isPressedMarker or _isTouchedMarker and captures the pointer. Move
 * handlers turn the pointer position back into a lat/lng for the marker. Up handlers clear the
 * flag and release capture. Moving the home marker, or adding or removing waypoint markers,
 * redraws the two-point virtual takeoff route line and recomputes the selected way line's stretch
 * and timespan.
 */
using PrireRa.IndustryToolDesktop.Actions;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.Views;
using log4net;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using GMap.NET;
using GMap.NET.WindowsPresentation;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Resources;

namespace PrireRa.IndustryToolDesktop.ViewModel
{ 
    public partial class FlightPlanViewModel2 : MapAndCopterRefViewModelBase2
    { 
        #region marker header
        /// <summary>
        /// Runs the base add first, then wires drag handlers onto the marker shape. Markers whose
        /// action is InnerGoToAction or SetHeadAction get no handlers, so they cannot be dragged or
        /// selected by clicking here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void AddMarker(WayLine wayLine, WpGMapMarker marker, bool bUpdateStretch = true)
        {
            // The base call must come first so the marker exists before its shape is wired and
            // before the stretch is recomputed from the way line.
            base.AddMarker(wayLine, marker, bUpdateStretch);

            if (marker != null && marker.Shape != null
                && !(marker.MissionEx.Action is InnerGoToAction) && !(marker.MissionEx.Action is SetHeadAction))
            {
                marker.Shape.MouseLeftButtonDown += MarkerShape_MouseLeftButtonDown;
                marker.Shape.MouseMove += MarkerShape_MouseMove;
                marker.Shape.MouseLeftButtonUp += MarkerShape_MouseLeftButtonUp;

                marker.Shape.TouchDown += MarkerShape_TouchDown;
                marker.Shape.TouchMove += MarkerShape_TouchMove;
                marker.Shape.TouchUp += MarkerShape_TouchUp;
                marker.Shape.PreviewStylusDown += MarkerShape_StylusDown;
            }

            // Callers adding many markers in a batch can pass false and recompute once at the end.
            // The route line is refreshed before the stretch, though the route reads
            // SelectedWayLine while the stretch uses the wayLine argument.
            if (bUpdateStretch)
            {
                UpdateVirtualTakeoffRoute();
                UpdateStretchAndTimespanByVirtualTakeoff(wayLine);
            }
        }

        /// <summary>
        /// Mirrors AddMarker. It removes the marker through the base class, detaches the same drag
        /// handlers from its shape, and optionally refreshes the takeoff route and stretch.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void DeleteMarker(WayLine wayLine, WpGMapMarker marker, int indexSrc, bool isMakerExisted = true, bool bUpdateStretch = true)
        {
            base.DeleteMarker(wayLine, marker, indexSrc, isMakerExisted);

            // Unsubscribing a handler that was never attached has no effect on a .NET event, so
            // this guard needs no exact match with the one in AddMarker.
            if (marker != null && marker.Shape != null && !(marker.MissionEx.Action is InnerGoToAction))
            {
                marker.Shape.MouseLeftButtonDown -= MarkerShape_MouseLeftButtonDown;
                marker.Shape.MouseMove -= MarkerShape_MouseMove;
                marker.Shape.MouseLeftButtonUp -= MarkerShape_MouseLeftButtonUp;

                marker.Shape.TouchDown -= MarkerShape_TouchDown;
                marker.Shape.TouchMove -= MarkerShape_TouchMove;
                marker.Shape.PreviewStylusDown -= MarkerShape_StylusDown;
                marker.Shape.TouchUp -= MarkerShape_TouchUp;
            }

            if (bUpdateStretch)
            {
                UpdateVirtualTakeoffRoute();
                UpdateStretchAndTimespanByVirtualTakeoff(wayLine);
            }
        }

        /// <summary>
        /// Moves a waypoint marker so that it stays under the pointer at the same spot where it was
        /// grabbed. Example: a 20x30 shape grabbed at (5,10) with the pointer at map point
        /// (100,200) gives (100+10-5, 200+30-10) = (105,220). That is the shape's bottom-centre,
        /// the point the marker position maps to.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void UpdatePointByElement(Point clickPoint, FrameworkElement element, WpGMapMarker marker)
        {
            clickPoint.X += (element.Width / 2) - _deltaPoint.X;
            clickPoint.Y += element.Height - _deltaPoint.Y;
            // The casts to int drop the fractional pixel before the screen point is converted to a
            // lat/lng.
            marker.Position = MapView.FromLocalToLatLng((int)clickPoint.X, (int)clickPoint.Y);
            // Pushes the new marker position into the mission's own coordinates so the two stay in
            // step.
            RefreshMissionLatLng(marker);
        }

        /// <summary>
        /// Does the same offset math as UpdatePointByElement for favorite-point markers. The grab
        /// offset comes from the same _deltaPoint field, so only one drag can be tracked at a time.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FavUpdatePointByElement(Point clickPoint, FrameworkElement element, WpGMapMarker marker)
        {
            clickPoint.X += (element.Width / 2) - _deltaPoint.X;
            clickPoint.Y += element.Height - _deltaPoint.Y;
            marker.Position = MapView.FromLocalToLatLng((int)clickPoint.X, (int)clickPoint.Y);

            RefreshMissionLatLng(marker);
        }


        /// <summary>
        /// Puts a favorite point's marker on the map and wires its drag handlers. It also
        /// subscribes to the point's PropertyChanged, so edits to its coordinates made elsewhere
        /// move the marker.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddFavMarker(WpGMapMarker marker)
        {
            LogHelper.MainLog.Debug("AddFavMarker");

            if (marker == null)
                return;
            {
                // Markers is bound to the map, so the add runs through RunOnUIThread. The handlers
                // below are attached right after this call.
                RunOnUIThread(() =>
                {
                    Markers.Add(marker);
                }, false);

                marker.Shape.MouseLeftButtonDown += FavMarkerShape_MouseLeftButtonDown;
                marker.Shape.MouseMove += FavMarkerShape_MouseMove;
                marker.Shape.MouseLeftButtonUp += FavMarkerShape_MouseLeftButtonUp;
                marker.Shape.TouchDown += FavMarkerShape_TouchDown;
                marker.Shape.TouchMove += FavMarkerShape_TouchMove;
                marker.Shape.PreviewStylusDown += FavMarkerShape_StylusDown;
                marker.Shape.TouchUp += FavMarkerShape_TouchUp;
                marker.MissionEx.PropertyChanged += FavPoint_PropertyChanged;
            }
        }

        /// <summary>
        /// Reverses AddFavMarker: it removes the marker from the map collection and detaches every
        /// handler that AddFavMarker attached, including the PropertyChanged subscription.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DeleteFavMarker(WpGMapMarker marker)
        {
            LogHelper.MainLog.Debug("DeleteFavMarker");
            if (marker == null)
                return;
            {
                Markers.Remove(marker);
                marker.Shape.MouseLeftButtonDown -= FavMarkerShape_MouseLeftButtonDown;
                marker.Shape.MouseMove -= FavMarkerShape_MouseMove;
                marker.Shape.MouseLeftButtonUp -= FavMarkerShape_MouseLeftButtonUp;
                marker.Shape.TouchDown -= FavMarkerShape_TouchDown;
                marker.Shape.TouchMove -= FavMarkerShape_TouchMove;
                marker.Shape.PreviewStylusDown -= FavMarkerShape_StylusDown;
                marker.Shape.TouchUp -= FavMarkerShape_TouchUp;
                marker.MissionEx.PropertyChanged -= FavPoint_PropertyChanged;
            }
        }
       
        /// <summary>
        /// Recalculates the way line's total stretch and timespan through WayLineHelper. The
        /// virtual takeoff position is included only when EnabledSelectedCopterChecked is set and a
        /// takeoff marker exists; otherwise a null takeoff is passed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateStretchAndTimespanByVirtualTakeoff(WayLine wayline)
        {
            if (wayline == null)
                return;
            PointLatLng? takeoffLatLng = null;
            if (EnabledSelectedCopterChecked)
            {
                var marker = VirtualTakeoffMarker;
                if (marker != null)
                {
                    var latitude = marker.Position.Lat;
                    var longitude = marker.Position.Lng;
                    // The marker position is held in GCJ02 for display and is converted to WGS84
                    // before the calculation, the opposite of the conversion in
                    // FavPoint_PropertyChanged.
                    MyGMapControl.ConverterLatLng(ref latitude, ref longitude, GpsDataType.GCJ02, GpsDataType.WGS84);
                    takeoffLatLng = new PointLatLng(latitude, longitude);
                }
            }

            // The timespan comes back through the out parameter of the same call, so both values
            // are always set together.
            wayline.Stretch = WayLineHelper.CalWayPointsStretch(wayline, out var timespan, takeoffLatLng, AccordingCopterType);
            wayline.Timespan = timespan;
        }


        /// <summary>
        /// Keeps the dashed line from the virtual takeoff marker to the first waypoint of the
        /// selected way line current. Nothing happens unless a way line is selected, the route is
        /// attached to a map and the takeoff marker exists.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateVirtualTakeoffRoute()
        {
            var wayline = SelectedWayLine;
            if (wayline != null)
            {
                var virtualTakeoffRoute = RouteForVirtualTakeoff;
                if(virtualTakeoffRoute?.Map != null)
                {
                    var virtualTakeoffMarker = VirtualTakeoffMarker;
                    if (virtualTakeoffMarker != null)
                    {
                        // The first sub item is either a plain go-to mission or a collection of
                        // missions. For a collection, its first member is treated as the first
                        // waypoint.
                        var firstMapItem = (wayline.SubItems as IEnumerable<IMissionOnMap>).FirstOrDefault();
                        if (firstMapItem != null)
                        {
                            var firstItem = firstMapItem.Action is GoToAction ? firstMapItem : (firstMapItem as MissionExCollectionBase).FirstOrDefault() as IMissionOnMap;
                            var firstMission = firstItem as MissionEx;
                            if (firstMission != null)
                            {
                                var firstMarker = firstMission.GMapMarker;
                                if (firstMarker != null)
                                {
                                    // The route is expected to hold exactly these two points,
                                    // start and end. RegenerateShape rebuilds the drawn line from
                                    // them.
                                    virtualTakeoffRoute.Points[0] = virtualTakeoffMarker.Position;
                                    virtualTakeoffRoute.Points[1] = firstMarker.Position;
                                    virtualTakeoffRoute.RegenerateShape(virtualTakeoffRoute.Map);
                                }
                            }
                        }
                        else
                        {
                            // With an empty way line both ends sit on the takeoff marker, so the
                            // line collapses to zero length and stays attached to the map.
                            virtualTakeoffRoute.Points[0] = virtualTakeoffMarker.Position;
                            virtualTakeoffRoute.Points[1] = virtualTakeoffMarker.Position;
                            virtualTakeoffRoute.RegenerateShape(virtualTakeoffRoute.Map);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds a mission where the map was double-clicked, but only with the left button and only
        /// while moving and adding missions is allowed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnMapView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            LogHelper.MainLog.Debug("flightPlanViewModelEx -- OnMapView_MouseDoubleClick");

            if (IsAllowedMissionMovingOrDoubleClickAdding && e.LeftButton == MouseButtonState.Pressed)
            {
                base.OnMapView_MouseDoubleClick(sender, e);

                var gmapControl = sender as MyGMapControl;
                var clickPoint = e.GetPosition(gmapControl);
                // The click is turned from control pixels into a map lat/lng; the new mission is
                // built from that point.
                var latLngOnMap = gmapControl.FromLocalToLatLng((int)clickPoint.X, (int)clickPoint.Y);

                // A double click with no way line selected first creates one, so the new mission
                // always has a line to go into.
                if (SelectedWayLine == null)
                {
                    AddWayLineCommand.Execute(null);
                }

                var newMission = InsertIncreasedLatLngMissionEx(latLngOnMap);
                if (newMission != null)
                {
                    SelectedMissionEx = newMission;
                }

                // Focus goes back to the map so keyboard input keeps reaching it after selection
                // changes elsewhere in the window.
                FocusManager.SetFocusedElement(Window.GetWindow(MapView), MapView);
                e.Handled = true;
            }
        }

        /// <summary>
        /// The touch version of the double-click handler. It does not call the base handler and
        /// does not mark the event handled.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnMapView_DoubleTouch(object sender, TouchEventArgs e)
        {
            LogHelper.MainLog.Debug("flightPlanViewModelEx -- OnMapView_DoubleTouch");

            if (IsAllowedMissionMovingOrDoubleClickAdding)
            {
                var gmapControl = sender as MyGMapControl;
                var clickPoint = e.GetTouchPoint(gmapControl).Position;
                var latLngOnMap = gmapControl.FromLocalToLatLng((int)clickPoint.X, (int)clickPoint.Y);

                if (SelectedWayLine == null)
                {
                    AddWayLineCommand.Execute(null);
                }

                var newMission = InsertIncreasedLatLngMissionEx(latLngOnMap);
                if (newMission != null)
                {
                    SelectedMissionEx = newMission;
                }

                FocusManager.SetFocusedElement(Window.GetWindow(MapView), MapView);
            }
        }

        /// <summary>
        /// Runs the base closing logic, then saves the current map position under the
        /// "FlightPlanView" key so the view can open there next time.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnMainWindowClosing(MainWindowClosingMvvmMsg e)
        {
            LogHelper.MainLog.Debug("FlightPlanViewModelEx OnMainWindowClosing");
            base.OnMainWindowClosing(e);
            WriteDefaultMapPositionToConfig("FlightPlanView");
        }
        #endregion

        #region marker
        /// <summary>
        /// Starts a mouse drag of a waypoint marker and selects its mission. The map's drag button
        /// is switched to Middle so left-button movement moves the marker instead of panning the
        /// map; the up handler switches it back.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MarkerShape_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MapView.DragButton = MouseButton.Middle;

            var frameworkElement = sender as FrameworkElement;
            if (frameworkElement != null)
            {
                // Stores where inside the shape the press landed. The move handlers subtract it so
                // the marker does not jump to the pointer.
                _deltaPoint = e.GetPosition(frameworkElement);
                _isPressedMarker = true;
                var marker = frameworkElement.Tag as WpGMapMarker;
                SelectedMissionEx = marker.MissionEx;
                // Capture keeps move and up events coming to this shape even when the pointer runs
                // ahead of it during a fast drag.
                Mouse.Capture(frameworkElement);
            }
            e.Handled = true;
            FocusManager.SetFocusedElement(Window.GetWindow(MapView), MapView);
        }

        /// <summary>
        /// Moves the marker while the left button is still down. Mouse events raised while a touch
        /// drag is active (_isTouchedMarker) are ignored, so one gesture is not applied twice.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MarkerShape_MouseMove(object sender, MouseEventArgs e)
        {
            if (IsAllowedMissionMovingOrDoubleClickAdding)
            {
                if (_isPressedMarker && !_isTouchedMarker)
                {
                    // The live button state is checked as well as the flag, so a release missed by
                    // the up handler does not keep moving the marker.
                    if (Mouse.LeftButton == MouseButtonState.Pressed)
                    {
                        var frameworkElement = sender as FrameworkElement;
                        if (frameworkElement != null)
                        {
                            var marker = frameworkElement.Tag as WpGMapMarker;
                            if (marker != null)
                            {
                                var clickPoint = e.GetPosition(MapView);
                                UpdatePointByElement(clickPoint, frameworkElement, marker);
                            }
                        }
                    }
                }
            }

            e.Handled = true;
        }

        /// <summary>
        /// Ends a mouse drag, restores left-button panning of the map and releases mouse capture.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MarkerShape_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            MapView.DragButton = MouseButton.Left;

            var frameworkElement = sender as FrameworkElement;
            if (frameworkElement != null)
            {
                _isPressedMarker = false;
                Mouse.Capture(null);

            }

            e.Handled = true;
        }

        /// <summary>
        /// Starts a touch drag and selects the mission. Map touch and manipulation are turned off
        /// so the finger moves the marker instead of panning or zooming the map; the touch up
        /// handler turns them back on.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MarkerShape_TouchDown(object sender, TouchEventArgs e)
        {
            var frameworkElement = sender as FrameworkElement;
            if (frameworkElement != null)
            {
                _deltaPoint=e.GetTouchPoint(frameworkElement).Position;
                _isTouchedMarker = true;
                var marker = frameworkElement.Tag as WpGMapMarker;
                SelectedMissionEx = marker.MissionEx;
                // Capturing the touch device keeps TouchMove coming to this shape while the finger
                // moves past its edge.
                frameworkElement.CaptureTouch(e.TouchDevice);

            }
            MapView.TouchEnabled = false;
            MapView.IsManipulationEnabled = false;
            e.Handled = true;
        }

        /// <summary>
        /// Moves the marker to follow the finger. It uses the same offset math as the mouse path,
        /// with the touch point taken relative to the map.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MarkerShape_TouchMove(object sender, TouchEventArgs e)
        {
            if (IsAllowedMissionMovingOrDoubleClickAdding)
            {
                if (_isTouchedMarker )
                {
                    var frameworkElement = sender as FrameworkElement;
                    if (frameworkElement != null)
                    {
                        var marker = frameworkElement.Tag as WpGMapMarker;
                        if (marker != null)
                        {
                            var clickPoint = e.GetTouchPoint(MapView).Position;
                            UpdatePointByElement(clickPoint, frameworkElement, marker);
                        }
                    } 
                }
            }

            e.Handled = true;
        }

        /// <summary>
        /// Releases touch capture only if this shape started a touch drag. Map touch and
        /// manipulation are turned back on in every case, so the map is never left frozen.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MarkerShape_TouchUp(object sender, TouchEventArgs e)
        {
            var frameworkElement = sender as FrameworkElement;
            if (frameworkElement != null && _isTouchedMarker)
            {
                _isTouchedMarker = false;
                frameworkElement.ReleaseTouchCapture(e.TouchDevice);
            }
            MapView.TouchEnabled = true;
            MapView.IsManipulationEnabled = true;
            e.Handled = true;
        }

        /// <summary>
        /// Marks the stylus press handled so the event goes no further along its route.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MarkerShape_StylusDown(object sender, StylusDownEventArgs e)
        {
            e.Handled = true;
        }
        #endregion

        #region fav marker
        /// <summary>
        /// Starts a mouse drag of a favorite-point marker. It works like the waypoint version, but
        /// selects the point as SelectedFavoritePoint, which is null if the mission is not a
        /// FavoritePoint.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FavMarkerShape_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        { 
            MapView.DragButton = MouseButton.Middle;

            var frameworkElement = sender as FrameworkElement;
            if (frameworkElement != null)
            {
                _deltaPoint = e.GetPosition(frameworkElement);
                _isPressedMarker = true;
                var marker = frameworkElement.Tag as WpGMapMarker;
                SelectedFavoritePoint = marker.MissionEx as FavoritePoint;
                Mouse.Capture(frameworkElement);
                e.Handled = true;
            }
           
        }

        /// <summary>
        /// Drags a favorite-point marker with the mouse. Unlike the waypoint version, it does not
        /// check _isTouchedMarker and leaves the event unhandled.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FavMarkerShape_MouseMove(object sender, MouseEventArgs e)
        {
            if (IsAllowedMissionMovingOrDoubleClickAdding )
            {
                if (_isPressedMarker)
                {
                    if (Mouse.LeftButton == MouseButtonState.Pressed)
                    {
                        var frameworkElement = sender as FrameworkElement;
                        if (frameworkElement != null)
                        {
                            var marker = frameworkElement.Tag as WpGMapMarker;
                            if (marker != null)
                            {
                                var clickPoint = e.GetPosition(MapView);
                                FavUpdatePointByElement(clickPoint, frameworkElement, marker);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Ends a favorite-marker mouse drag. The desired takeoff home marker reuses it too. It
        /// restores left-button panning and releases capture.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FavMarkerShape_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            MapView.DragButton = MouseButton.Left;

            var frameworkElement = sender as FrameworkElement;
            if (frameworkElement != null)
            {
                _isPressedMarker = false;
                Mouse.Capture(null);

            }
        }

        /// <summary>
        /// Starts a touch drag of a favorite marker. It records the grab offset, captures the touch
        /// and freezes map touch and manipulation, but changes no selection. The desired takeoff
        /// home marker reuses it as well.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FavMarkerShape_TouchDown(object sender, TouchEventArgs e)
        {
            var frameworkElement = sender as FrameworkElement;
            if (frameworkElement != null)
            {
                _deltaPoint = e.GetTouchPoint(frameworkElement).Position;
                _isTouchedMarker = true;
                frameworkElement.CaptureTouch(e.TouchDevice);
            }
            MapView.TouchEnabled = false;
            MapView.IsManipulationEnabled = false;
            e.Handled = true;
        }

        /// <summary>
        /// Drags a favorite marker by touch while the touch flag is set, through
        /// FavUpdatePointByElement.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FavMarkerShape_TouchMove(object sender, TouchEventArgs e)
        {
            if (IsAllowedMissionMovingOrDoubleClickAdding)
            {
                if (_isTouchedMarker )
                {
                    var frameworkElement = sender as FrameworkElement;
                    if (frameworkElement != null)
                    {
                        var marker = frameworkElement.Tag as WpGMapMarker;
                        if (marker != null)
                        {
                            var clickPoint = e.GetTouchPoint(MapView).Position;
                            FavUpdatePointByElement(clickPoint, frameworkElement, marker);
                        }
                    }
                }
            }
            e.Handled = true;
        }

        /// <summary>
        /// Ends a touch drag on a favorite or home marker and turns map touch handling back on.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FavMarkerShape_TouchUp(object sender, TouchEventArgs e)
        {
            var frameworkElement = sender as FrameworkElement;
            if (frameworkElement != null && _isTouchedMarker)
            {
                _isTouchedMarker = false;
                frameworkElement.ReleaseTouchCapture(e.TouchDevice);

            }
            MapView.TouchEnabled = true;
            MapView.IsManipulationEnabled = true;
            e.Handled = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FavMarkerShape_StylusDown(object sender, StylusDownEventArgs e)
        {
            e.Handled = true;
        }


        /// <summary>
        /// Moves the selected favorite point's marker when its Latitude or Longitude changes, for
        /// example when it is edited in a form. Changes to points other than the selected one are
        /// not shown on the map here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FavPoint_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var marker = sender as MissionEx;
            // PropertyName is compared directly, so a null name, as raised for "all properties
            // changed", would throw rather than be skipped.
            if (e.PropertyName.Equals("Latitude")|| e.PropertyName.Equals("Longitude"))
            {
                if (SelectedFavoritePoint == marker)
                {
                    var latitude = marker.Latitude;
                    var longitude = marker.Longitude;
                    // The point stores WGS84 coordinates while the map draws in GCJ02, so the
                    // values are converted before the marker is moved.
                    MyGMapControl.ConverterLatLng(ref latitude, ref longitude, GpsDataType.WGS84, GpsDataType.GCJ02);
                    SelectedFavoritePoint.GMapMarker.Position = new PointLatLng(latitude, longitude);
                }
            }
        }

        #endregion

        #region DesiredTakeoffHome
        /// <summary>
        /// Ends a touch drag of the home marker by reusing the favorite-marker logic, which clears
        /// the touch flag and restores map touch handling.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DesiredTakeoffHomeMarker_TouchUp(object sender, TouchEventArgs e)
        {
            FavMarkerShape_TouchUp(sender, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DesiredTakeoffHomeMarker_StylusDown(object sender, StylusDownEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Drags the desired takeoff home marker by touch. Its Tag is a plain GMapMarker, so the
        /// offset math is done inline rather than through the WpGMapMarker helpers. After each move
        /// the takeoff route line and the way line's stretch and timespan are refreshed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DesiredTakeoffHomeMarker_TouchMove(object sender, TouchEventArgs e)
        {
            if (IsAllowedMissionMovingOrDoubleClickAdding)
            {
                if (_isTouchedMarker)
                {
                    var frameworkElement = sender as FrameworkElement;
                    if (frameworkElement != null)
                    {
                        var homeMarker = frameworkElement.Tag as GMapMarker;
                        if (homeMarker != null)
                        {
                            // Example: a 24x24 shape grabbed at (12,24) with the finger at
                            // (300,150) gives (300+12-12, 150+24-24) = (300,150), so the
                            // bottom-centre stays under the finger.
                            Point clickPoint = e.GetTouchPoint(MapView).Position;
                            clickPoint.X += (frameworkElement.Width / 2) - _deltaPoint.X;
                            clickPoint.Y += frameworkElement.Height - _deltaPoint.Y;
                            homeMarker.Position = MapView.FromLocalToLatLng((int)clickPoint.X, (int)clickPoint.Y);

                            UpdateVirtualTakeoffRoute();
                            UpdateStretchAndTimespanByVirtualTakeoff(SelectedWayLine);
                        }
                    }
                }
            }

            e.Handled = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DesiredTakeoffHomeMarker_TouchDown(object sender, TouchEventArgs e)
        {
            FavMarkerShape_TouchDown(sender, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DesiredTakeoffHomeMarker_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            FavMarkerShape_MouseLeftButtonUp(sender, e);
        }

        /// <summary>
        /// The mouse version of the home marker drag. It gives the same position update, followed
        /// by the same route and stretch refresh on every move.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DesiredTakeoffHomeMarker_MouseMove(object sender, MouseEventArgs e)
        {
            if (IsAllowedMissionMovingOrDoubleClickAdding)
            {
                if (_isPressedMarker)
                {
                    if (Mouse.LeftButton == MouseButtonState.Pressed)
                    {
                        var frameworkElement = sender as FrameworkElement;
                        if (frameworkElement != null)
                        {
                            var homeMarker = frameworkElement.Tag as GMapMarker;
                            if (homeMarker != null)
                            {
                                Point clickPoint = e.GetPosition(MapView);
                                clickPoint.X += (frameworkElement.Width / 2) - _deltaPoint.X;
                                clickPoint.Y += frameworkElement.Height - _deltaPoint.Y;
                                homeMarker.Position = MapView.FromLocalToLatLng((int)clickPoint.X, (int)clickPoint.Y);

                                UpdateVirtualTakeoffRoute();
                                UpdateStretchAndTimespanByVirtualTakeoff(SelectedWayLine);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Starts a mouse drag of the home marker. Like the other down handlers it records the grab
        /// offset, sets the pressed flag, switches map dragging to the middle button and captures
        /// the mouse, but it selects nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DesiredTakeoffHomeMarkerShape_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MapView.DragButton = MouseButton.Middle;

            var frameworkElement = sender as FrameworkElement;

            if (frameworkElement != null)
            {
                _deltaPoint=e.GetPosition(frameworkElement);
                _isPressedMarker = true;
                Mouse.Capture(frameworkElement);

                e.Handled = true;
            }
        }
        #endregion

        /// <summary>
        /// Observable flag for database access. The MvvmLight Set call stores the value and raises
        /// PropertyChanged only when the value actually changes.
        /// </summary>
        public bool IsAccessingDB
        {
            get => _IsAccessingDB; set => base.Set(nameof(IsAccessingDB), ref _IsAccessingDB, value);
        }
    }
}
