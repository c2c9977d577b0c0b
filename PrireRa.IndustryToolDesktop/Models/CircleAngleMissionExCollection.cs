/*
 * Models a flight step that sweeps an arc around a centre point. It holds two missions: the start
 * point at index 0, and at index 1 the centre, which carries half the sweep angle in Param1 and a
 * radius in Param3 whose sign gives the direction. Mission coordinates and the Latitude/Longitude
 * fields are kept in WGS84, while markers and dash lines on the map use GCJ02, so positions
 * crossing between the two pass through MyGMapControl.ConverterLatLng. Property setters feed the
 * RaisePropertyChanged override, which writes the change into the missions and then moves markers
 * and redraws the dash lines. Drag handlers on the centre, start and end markers turn pointer
 * positions into centre coordinates, StartAngle or Angle and go through that same path. MapView is
 * set only by AddAttachElementsToMap and cleared by RemoveAttachElementsFromMap, so map-based
 * redraws happen only while the collection is attached to a map.
 */
namespace PrireRa.IndustryToolDesktop.Models
{
    using PrireRa.CommercialServices.Models;
    using PrireRa.Copters;
    using PrireRa.IndustryToolDesktop.Actions;
    using PrireRa.IndustryToolDesktop.Helpers;
    using PrireRa.IndustryToolDesktop.Views;
    using GMap.NET;
    using GMap.NET.WindowsPresentation;
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;

    public class CircleAngleMissionExCollection : MissionExCollectionBase
    {
        /// <summary>
        /// True from a mouse press on one of the markers until that marker's button-up handler
        /// runs; the mouse move handlers drag only while it is set and no touch drag is active.
        /// </summary>
        private bool _isPressedMarker;

        /// <summary>
        /// True while a touch drag started on a marker holds touch capture; the touch-up handlers
        /// clear it, and while it is set the mouse move handlers do nothing.
        /// </summary>
        private bool _isTouchedMarker;

        /// <summary>
        /// Pointer position inside the pressed marker's shape at press time; the
        /// Update*MarkPosition methods subtract it so the marker keeps its grab offset instead of
        /// jumping to the pointer.
        /// </summary>
        private Point _deltaPoint = default(Point);

        /// <summary>
        /// Records which marker owns the current drag; the press handlers set it, the release
        /// handlers reset it to None, and the move handlers act only for their own kind.
        /// </summary>
        private CircleAngleMissionExCollection.GestureType _gestureType = CircleAngleMissionExCollection.GestureType.None;

        /// <summary>
        /// Map the elements were last attached to; dash lines are redrawn on property changes and
        /// drag ends only while this is non-null.
        /// </summary>
        private GMapControl MapView;

        /// <summary>
        /// True once the centre, start and end markers exist; the mission-pair constructor leaves
        /// it false so that AddAttachElementsToMap builds the markers on first attach.
        /// </summary>
        private bool _isInited;

        /// <summary>
        /// Centre latitude in WGS84, the same frame as the missions; the centre marker holds the
        /// converted GCJ02 position.
        /// </summary>
        private double _Latitude;

        private double _Longitude;

        private float _Angle;

        /// <summary>
        /// Arc radius; both value-taking constructors store its absolute value, and the direction
        /// sign lives only in the centre mission's Param3.
        /// </summary>
        private float _Raduis;

        /// <summary>
        /// 0 means clockwise and any other value counterclockwise: OnMergeingPath maps 0 to
        /// SweepDirection.Clockwise, and the mission-pair constructor stores 0 when isClockwise is
        /// true.
        /// </summary>
        private int _IsClockwise;

        /// <summary>
        /// Bearing of the start point around the centre in degrees: the drag code and the
        /// mission-pair constructor give 0 when the start is above (north of) the centre and 90
        /// when it is to the right (east).
        /// </summary>
        private float _StartAngle;

        public double Latitude
        {
            get => this._Latitude;
            set
            {
                // The setters raise a change only when the value really differs, so assigning the
                // current value skips the mission and marker sync in RaisePropertyChanged.
                if (this._Latitude != value)
                {
                    this._Latitude = value;
                    this.RaisePropertyChanged("Latitude");
                }
            }
        }

        public double Longitude
        {
            get => this._Longitude;
            set
            {
                if (this._Longitude != value)
                {
                    this._Longitude = value;
                    this.RaisePropertyChanged("Longitude");
                }
            }
        }

        public float Angle
        {
            get => this._Angle;
            set
            {
                if (this._Angle != value)
                {
                    this._Angle = value;
                    this.RaisePropertyChanged("Angle");
                }
            }
        }

        /// <summary>
        /// Changing the radius updates Param3 and, through OnLatLngChanged, moves the start mission
        /// out to the new circle at the same StartAngle.
        /// </summary>
        public float Raduis
        {
            get => this._Raduis;
            set
            {
                if (this._Raduis != value)
                {
                    this._Raduis = value;
                    this.RaisePropertyChanged("Raduis");
                }
            }
        }

        /// <summary>
        /// Changing the direction also replaces Angle with 360 minus Angle, which keeps the end
        /// point where it was.
        /// </summary>
        public int IsClockwise
        {
            get => this._IsClockwise;
            set
            {
                if (this._IsClockwise != value)
                {
                    this._IsClockwise = value;
                    this.RaisePropertyChanged("IsClockwise");
                }
            }
        }

        /// <summary>
        /// Changing it on its own only redraws the dash lines and notifies listeners;
        /// UpdateStartMarkPosition moves the start mission itself.
        /// </summary>
        public float StartAngle
        {
            get => this._StartAngle;
            set
            {
                if (this._StartAngle != value)
                {
                    this._StartAngle = value;
                    this.RaisePropertyChanged("StartAngle");
                }
            }
        }

        /// <summary>
        /// Draggable centre marker; its drag handlers are attached through
        /// RegisterEventForControlBar.
        /// </summary>
        public GMapMarker CenterMarker { get; protected set; }

        public GMapMarker StartMarker { get; protected set; }

        /// <summary>
        /// Marks where the arc finishes; its position is derived from StartAngle, Angle and
        /// direction, and dragging it changes Angle only.
        /// </summary>
        public GMapMarker EndMarker { get; protected set; }

        /// <summary>
        /// White dashed line from the centre to the start point, with DashLine2 running from the
        /// centre to the end point; both are created on the first CreateOrUpdateDashLine call and
        /// then reused.
        /// </summary>
        public GMapRoute DashLine1 { get; protected set; }

        public GMapRoute DashLine2 { get; protected set; }

        /// <summary>
        /// Leaves the collection without missions or markers; the mission-pair constructor chains
        /// here and adds its own two missions.
        /// </summary>
        public CircleAngleMissionExCollection()
        {
            base.ActionType = FlightActionType.CircleAngle;
            base.Action = new CircleAngleAction(this);
        }

        /// <summary>
        /// Uses a 45 degree sweep and a radius of 50.
        /// </summary>
        public CircleAngleMissionExCollection(double lat, double lng, float alt) : this(lat, lng, alt, 45f, 50f)
        {
        }

        /// <summary>
        /// Expects the centre in GCJ02 and converts it to WGS84 before anything is stored, so the
        /// fields and both missions hold WGS84.
        /// </summary>
        public CircleAngleMissionExCollection(double lat, double lng, float alt, float angle = 45f, float radius = 50f) : base(lat, lng, alt)
        {
            MyGMapControl.ConverterLatLng(ref lat, ref lng, GpsDataType.GCJ02, GpsDataType.WGS84);
            base.ActionType = FlightActionType.CircleAngle;
            base.Action = new CircleAngleAction(this);
            base.Altitude = alt;
            // Fields are written directly rather than through the properties, so no
            // RaisePropertyChanged side effects run before the missions exist.
            this._Latitude = lat;
            this._Longitude = lng;
            this._Angle = angle;
            this._Raduis = Math.Abs(radius);
            // The radius is truncated to a whole number for this conversion, so a radius of 50.7
            // is passed as 50.
            double mapRadius = WayLineHelper.CalMapRaduis((int)Math.Abs(this.Raduis));
            // StartAngle is still 0 here, so the start point is placed at bearing 0 on the circle.
            PointLatLng pointLatLng = WayLineHelper.CalCirclePoint(new PointLatLng(lat, lng), mapRadius, 0f);
            MissionEx missionEx = new MissionEx
            {
                ActionType = FlightActionType.PlaceHolder,
                Command = FlightCommand.MC_DO_SET_ROI,
                Latitude = pointLatLng.Lat,
                Longitude = pointLatLng.Lng,
                Altitude = alt
            };
            // Centre mission: with the defaults and IsClockwise 0, Param1 becomes 45 / 2 = 22.5
            // and Param3 becomes 50; for counterclockwise Param3 would be -50.
            MissionEx missionEx2 = new MissionEx
            {
                ActionType = FlightActionType.PlaceHolder2,
                Command = FlightCommand.MC_CONDITION_YAW,
                Latitude = lat,
                Longitude = lng,
                Altitude = alt,
                Param1 = this.Angle / 2f,
                Param3 = this.Raduis * (float)((this.IsClockwise == 0) ? 1 : -1)
            };
            // The add order fixes this[0] as the start and this[1] as the centre, which the rest
            // of the class indexes by.
            base.Add(missionEx);
            base.Add(missionEx2);
            // Markers are built here with their drag handlers registered, and _isInited is set so
            // a later attach does not build them again.
            this.CreateStartAndEndMarker(true);
            this.CreateCenterMarker(lat, lng, true);
            this._isInited = true;
        }

        /// <summary>
        /// Rebuilds the arc from an existing start and centre pair: Angle is Param1 doubled, Raduis
        /// is the absolute Param3, and isClockwise true becomes IsClockwise 0; markers are left for
        /// AddAttachElementsToMap.
        /// </summary>
        public CircleAngleMissionExCollection(MissionEx startMission, MissionEx centerMission, bool isClockwise) : this()
        {
            this._Latitude = centerMission.Latitude;
            this._Longitude = centerMission.Longitude;
            this._Angle = centerMission.Param1 * 2f;
            this._Raduis = Math.Abs(centerMission.Param3);
            this._IsClockwise = ((!isClockwise) ? 1 : 0);
            double dLat = startMission.Latitude - centerMission.Latitude;
            double dLng = startMission.Longitude - centerMission.Longitude;
            double angleRad = Math.Atan2(dLat, dLng);
            // atan2(dLat, dLng) measures from east; adding 90 and subtracting from 180 turns it
            // into a bearing: due north gives 90, 180, then 0; due east gives 0, 90, then 90; due
            // west gives 180, 270, then -90.
            this._StartAngle = (float)(angleRad / Math.PI * 180.0 + 90.0);
            this._StartAngle = 180f - this._StartAngle;
            base.Altitude = startMission.Altitude;
            // Added in start-then-centre order to match the index layout the other methods use.
            base.Add(startMission);
            base.Add(centerMission);
        }

        /// <summary>
        /// Detaches the drag handlers from whichever markers exist; removing a .NET event handler
        /// that was never attached has no effect, so markers built without registration pass
        /// through here too.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            if (this.CenterMarker != null)
            {
                this.UnregisterEventForControlBar(this.CenterMarker);
            }
            if (this.StartMarker != null)
            {
                this.UnregisterEventForStartMarker(this.StartMarker);
            }
            if (this.EndMarker != null)
            {
                this.UnregisterEventForEndMarker(this.EndMarker);
            }
        }

        /// <summary>
        /// Puts the dash lines, and unless isSimpleToShow is set, the three markers onto the map,
        /// first building the markers if the mission-pair constructor left them out.
        /// </summary>
        public override void AddAttachElementsToMap(GMapControl map, bool isSimpleToShow)
        {
            if (map != null)
            {
                if (!this._isInited)
                {
                    // The centre mission is brought in line with the Latitude, Longitude and
                    // Altitude properties before the markers are placed from it.
                    MissionEx missionEx = this[1];
                    missionEx.Latitude = this.Latitude;
                    missionEx.Longitude = this.Longitude;
                    missionEx.Altitude = this.Altitude;
                    // Drag handlers are registered only when the full view is requested at first
                    // attach; a later attach with a different isSimpleToShow does not change that,
                    // because _isInited is then true.
                    this.CreateStartAndEndMarker(!isSimpleToShow);
                    this.CreateCenterMarker(missionEx.Latitude, missionEx.Longitude, !isSimpleToShow);
                    this._isInited = true;
                }
                // MapView must be set before later property changes can redraw the dash lines.
                this.MapView = map;
                global::System.Collections.ObjectModel.ObservableCollection<GMapMarker> markers = map.Markers;
                // On the first attach this creates both dash lines, so the two Add calls at the
                // end receive non-null routes.
                this.CreateOrUpdateDashLine(map);
                // The simple view shows only the dash lines; the markers and their extra press
                // handlers are skipped.
                if (!isSimpleToShow)
                {
                    GMapMarker centerMarker = this.CenterMarker;
                    if (centerMarker != null)
                    {
                        markers.Add(centerMarker);
                        UIElement shape = centerMarker.Shape;
                        if (shape != null)
                        {
                            // These press handlers come on top of the drag handlers and are
                            // removed again by RemoveAttachElementsFromMap.
                            shape.MouseLeftButtonDown += this.RaiseMouseOrTouchDownByUIElement;
                            shape.TouchDown += this.RaiseMouseOrTouchDownByUIElement;
                        }
                    }
                    GMapMarker startMarker = this.StartMarker;
                    if (startMarker != null)
                    {
                        markers.Add(startMarker);
                        UIElement shape = startMarker.Shape;
                        if (shape != null)
                        {
                            shape.MouseLeftButtonDown += this.RaiseMouseOrTouchDownByUIElement;
                            shape.TouchDown += this.RaiseMouseOrTouchDownByUIElement;
                        }
                    }
                    GMapMarker endMarker = this.EndMarker;
                    if (endMarker != null)
                    {
                        markers.Add(endMarker);
                        UIElement shape = endMarker.Shape;
                        if (shape != null)
                        {
                            shape.MouseLeftButtonDown += this.RaiseMouseOrTouchDownByUIElement;
                            shape.TouchDown += this.RaiseMouseOrTouchDownByUIElement;
                        }
                    }
                }
                map.Markers.Add(this.DashLine1);
                map.Markers.Add(this.DashLine2);
            }
        }

        /// <summary>
        /// Reverses AddAttachElementsToMap; it must be called with the same isSimpleToShow value so
        /// the same markers and press handlers are taken off.
        /// </summary>
        public override void RemoveAttachElementsFromMap(GMapControl map, bool isSimpleToShow)
        {
            if (map != null)
            {
                global::System.Collections.ObjectModel.ObservableCollection<GMapMarker> markers = map.Markers;
                if (!isSimpleToShow)
                {
                    GMapMarker centerMarker = this.CenterMarker;
                    if (centerMarker != null)
                    {
                        markers.Remove(centerMarker);
                        UIElement shape = centerMarker.Shape;
                        if (shape != null)
                        {
                            shape.MouseLeftButtonDown -= this.RaiseMouseOrTouchDownByUIElement;
                            shape.TouchDown -= this.RaiseMouseOrTouchDownByUIElement;
                        }
                    }
                    GMapMarker startMarker = this.StartMarker;
                    if (startMarker != null)
                    {
                        markers.Remove(startMarker);
                        UIElement shape = startMarker.Shape;
                        if (shape != null)
                        {
                            shape.MouseLeftButtonDown -= this.RaiseMouseOrTouchDownByUIElement;
                            shape.TouchDown -= this.RaiseMouseOrTouchDownByUIElement;
                        }
                    }
                    GMapMarker endMarker = this.EndMarker;
                    if (endMarker != null)
                    {
                        markers.Remove(endMarker);
                        UIElement shape = endMarker.Shape;
                        if (shape != null)
                        {
                            shape.MouseLeftButtonDown -= this.RaiseMouseOrTouchDownByUIElement;
                            shape.TouchDown -= this.RaiseMouseOrTouchDownByUIElement;
                        }
                    }
                }
                markers.Remove(this.DashLine1);
                markers.Remove(this.DashLine2);
                // Clearing MapView stops later property changes from redrawing dash lines for a
                // map that no longer shows them.
                this.MapView = null;
            }
        }

        /// <summary>
        /// Builds an independent collection with the same centre, altitude, direction, sweep,
        /// radius, start bearing and Index.
        /// </summary>
        public override MissionExCollectionBase CopyAsNewInstance()
        {
            float altitude = base.Altitude;
            double lat = this._Latitude;
            double lng = this._Longitude;
            // The value constructor expects GCJ02, so the stored WGS84 centre is converted back
            // first; passing it unconverted would shift the copy by a second conversion.
            MyGMapControl.ConverterLatLng(ref lat, ref lng, GpsDataType.WGS84, GpsDataType.GCJ02);
            // IsClockwise is assigned before Angle: if it is 1 the flip turns the default 45 into
            // 315, and the Angle assignment that follows overwrites that with the source value.
            // StartAngle comes last and only redraws, so the start mission stays where the
            // constructor put it.
            return new CircleAngleMissionExCollection(lat, lng, altitude)
            {
                IsClockwise = this._IsClockwise,
                Angle = this._Angle,
                Raduis = this._Raduis,
                StartAngle = this._StartAngle,
                Index = base.Index
            };
        }

        /// <summary>
        /// Yields path segments in local pixels relative to offsetSrc: a line to the start point,
        /// then an arc to the end marker when Angle is between 1 and 360.
        /// </summary>
        public override IEnumerable<PathSegment> OnMergeingPath(GMapControl map, Point offsetSrc)
        {
            MissionEx startMission = this[0];
            double lat = startMission.Latitude;
            double lng = startMission.Longitude;
            // Missions hold WGS84 while FromLatLngToLocal works in the map's GCJ02 frame, hence
            // the conversion before projecting.
            MyGMapControl.ConverterLatLng(ref lat, ref lng, GpsDataType.WGS84, GpsDataType.GCJ02);
            GPoint startPoint = map.FromLatLngToLocal(new PointLatLng(lat, lng));
            yield return new LineSegment
            {
                Point = new Point(startPoint.X - offsetSrc.X, startPoint.Y - offsetSrc.Y)
            };
            MissionEx centerMission = this[1];
            lat = centerMission.Latitude;
            lng = centerMission.Longitude;
            MyGMapControl.ConverterLatLng(ref lat, ref lng, GpsDataType.WGS84, GpsDataType.GCJ02);
            GPoint centerPoint = map.FromLatLngToLocal(new PointLatLng(lat, lng));
            // IsClockwise 0 draws clockwise, matching the positive Param3 sent with the centre
            // mission.
            SweepDirection sweepDirection = (this.IsClockwise == 0) ? SweepDirection.Clockwise : SweepDirection.Counterclockwise;
            // EndMarker already holds GCJ02, so its position is projected without conversion; this
            // requires the markers to exist.
            PointLatLng endLatLon = this.EndMarker.Position;
            GPoint endPoint = map.FromLatLngToLocal(endLatLon);
            // The arc radius is the on-screen distance from centre to start, so it follows the
            // current zoom rather than Raduis.
            double radius = CircleAngleMissionExCollection.CalOffsetDistance(centerPoint, startPoint);
            Point endOffset = new Point(endPoint.X - offsetSrc.X, endPoint.Y - offsetSrc.Y);
            if (this.Angle >= 1f && this.Angle <= 360f)
            {
                // isLargeArc is true above 180 degrees so the arc takes the long way between start
                // and end; for example Angle 270 draws three quarters of a circle.
                yield return new ArcSegment(endOffset, new Size(radius, radius), 0.0, this.Angle > 180f, sweepDirection, true);
            }
            yield break;
        }

        /// <summary>
        /// Adds the arc length to stretch and the time to fly it to seconds.
        /// </summary>
        public override void ReCalStetch(FlightParamInfo info, ref double stretch, ref double seconds)
        {
            // For Raduis 50 and Angle 90: pi × 50 × 2 × 90 / 360 ≈ 78.54 is added to stretch, and
            // 78.54 divided by info.Circle_rate is added to seconds.
            double arcLength = Math.PI * this.Raduis * 2.0 * this.Angle / 360.0;
            seconds += arcLength / (double)info.Circle_rate;
            stretch += arcLength;
        }

        /// <summary>
        /// Only the two dash lines change; Hidden keeps their layout space, unlike Collapsed, and
        /// the markers keep their current state.
        /// </summary>
        public override void ChangeAttachedUIElementVisibleState(bool isVisibled)
        {
            GMapRoute dashLine = this.DashLine1;
            if (dashLine != null)
            {
                UIElement shape = dashLine.Shape;
                if (shape != null)
                {
                    shape.Visibility = (isVisibled ? Visibility.Visible : Visibility.Hidden) ;
                }
            }
            GMapRoute dashLine2 = this.DashLine2;
            if (dashLine2 != null)
            {
                UIElement shape2 = dashLine2.Shape;
                if (shape2 != null)
                {
                    shape2.Visibility = (isVisibled ? Visibility.Visible : Visibility.Hidden) ;
                }
            }
        }

        /// <summary>
        /// Straight-line pixel distance; for example (0, 0) to (30, 40) gives 50.
        /// </summary>
        private static double CalOffsetDistance(GPoint point1, GPoint point2)
        {
            return Math.Sqrt((double)((point1.X - point2.X) * (point1.X - point2.X) + (point1.Y - point2.Y) * (point1.Y - point2.Y)));
        }

        /// <summary>
        /// The input is WGS84 and is converted to GCJ02 for the map; setting the shape's
        /// DataContext to this object lets the marker bind to the collection's properties.
        /// </summary>
        private void CreateCenterMarker(double latitude, double longitude, bool isRegisterEvent)
        {
            MyGMapControl.ConverterLatLng(ref latitude, ref longitude, GpsDataType.WGS84, GpsDataType.GCJ02);
            this.CenterMarker = base.CreateMarker(new PointLatLng(latitude, longitude), new MarkOfPlacemark());
            if (isRegisterEvent)
            {
                this.RegisterEventForControlBar(this.CenterMarker);
            }
            FrameworkElement frameworkElement = this.CenterMarker.Shape as FrameworkElement;
            if (frameworkElement != null)
            {
                frameworkElement.DataContext = this;
            }
        }

        /// <summary>
        /// The casts rely on the shape types AddOrUpdateStartAndEndMarker gives newly created
        /// markers; both shapes are bound to this object and drawn 28 wide.
        /// </summary>
        private void CreateStartAndEndMarker(bool isRegisterEvent)
        {
            this.AddOrUpdateStartAndEndMarker(true);
            MarkOfWayStartPoint markOfWayStartPoint = this.StartMarker.Shape as MarkOfWayStartPoint;
            markOfWayStartPoint.DataContext = this;
            markOfWayStartPoint.PointWidth = 28.0;
            MarkOfWayEndPoint markOfWayEndPoint = this.EndMarker.Shape as MarkOfWayEndPoint;
            markOfWayEndPoint.DataContext = this;
            markOfWayEndPoint.PointWidth = 28.0;
            if (isRegisterEvent)
            {
                this.RegisterEventForStartMarker(this.StartMarker);
                this.RegisterEventForEndMarker(this.EndMarker);
            }
        }

        /// <summary>
        /// Keeps the two missions, markers and dash lines in line with whichever property changed;
        /// any setter's change ends up here.
        /// </summary>
        protected override void RaisePropertyChanged(string name)
        {
            base.RaisePropertyChanged(name);
            // Changes made before both missions exist only notify, and nothing is synced.
            if (base.Count < 2)
            {
                return;
            }
            MissionEx missionEx = this[1];
            switch (name)
            {
                case "Altitude":
                    // Copies the collection altitude onto each mission it holds.
                    foreach (MissionEx missionEx2 in this)
                    {
                        missionEx2.Altitude = this.Altitude;
                    }
                    return;
                case "Angle":
                    // Param1 carries half the sweep, for example Angle 120 becomes 60; the end
                    // marker is then moved to the new end bearing.
                    missionEx.Param1 = this.Angle / 2f;
                    this.AddOrUpdateStartAndEndMarker(true);
                    if (this.MapView != null)
                    {
                        this.CreateOrUpdateDashLine(this.MapView);
                    }
                    base.RaiseChildrenChangedEvent(null, null, true);
                    return;
                case "Raduis":
                    // Param3 is positive for clockwise, so Raduis 30 counterclockwise gives -30;
                    // OnLatLngChanged then moves the start mission out to the new radius at the
                    // same StartAngle.
                    missionEx.Param3 = this.Raduis * (float)((this.IsClockwise == 0) ? 1 : -1);
                    this.OnLatLngChanged();
                    this.AddOrUpdateStartAndEndMarker(true);
                    if (this.MapView != null)
                    {
                        this.CreateOrUpdateDashLine(this.MapView);
                    }
                    base.RaiseChildrenChangedEvent(null, null, true);
                    return;
                case "Latitude":
                    // Moving the centre also moves the start mission through OnLatLngChanged,
                    // keeping its StartAngle and radius, so the whole arc shifts with the centre.
                    missionEx.Latitude = this.Latitude;
                    this.OnLatLngChanged();
                    this.AddOrUpdateStartAndEndMarker(true);
                    if (this.MapView != null)
                    {
                        this.CreateOrUpdateDashLine(this.MapView);
                    }
                    base.RaiseChildrenChangedEvent(null, null, true);
                    return;
                case "Longitude":
                    missionEx.Longitude = this.Longitude;
                    this.OnLatLngChanged();
                    this.AddOrUpdateStartAndEndMarker(true);
                    if (this.MapView != null)
                    {
                        this.CreateOrUpdateDashLine(this.MapView);
                    }
                    base.RaiseChildrenChangedEvent(null, null, true);
                    return;
                case "IsClockwise":
                    // The radius sign follows the new direction.
                    missionEx.Param3 = this.Raduis * (float)((this.IsClockwise == 0) ? 1 : -1);
                    // Setting Angle re-enters this method through the Angle case, which moves the
                    // end marker and redraws. For example, clockwise Angle 90 becomes
                    // counterclockwise 270, and the end bearing StartAngle + 360 - 270 equals
                    // StartAngle + 90, so the end marker stays in place. At Angle 180 the value
                    // does not change, so no nested change fires.
                    this.Angle = 360f - this.Angle;
                    base.RaiseChildrenChangedEvent(null, null, true);
                    return;
                case "StartAngle":
                    if (this.MapView != null)
                    {
                        this.CreateOrUpdateDashLine(this.MapView);
                    }
                    base.RaiseChildrenChangedEvent(null, null, true);
                    return;
            }
        }

        /// <summary>
        /// Moves the centre marker to the centre mission, then recomputes the start mission on the
        /// circle at StartAngle and moves that mission's own marker if it has one.
        /// </summary>
        protected void OnLatLngChanged()
        {
            MissionEx missionEx = this[0];
            MissionEx missionEx2 = this[1];
            if (this.CenterMarker != null)
            {
                double lat = missionEx2.Latitude;
                double lng = missionEx2.Longitude;
                MyGMapControl.ConverterLatLng(ref lat, ref lng, GpsDataType.WGS84, GpsDataType.GCJ02);
                this.CenterMarker.Position = new PointLatLng(lat, lng);
            }
            if (missionEx != null)
            {
                // The radius is truncated to a whole number here, as in the value constructor.
                double mapRadius = WayLineHelper.CalMapRaduis((int)this.Raduis);
                PointLatLng pointLatLng = WayLineHelper.CalCirclePoint(new PointLatLng(missionEx2.Latitude, missionEx2.Longitude), mapRadius, this.StartAngle);
                double lat2 = pointLatLng.Lat;
                double lng2 = pointLatLng.Lng;
                // The mission gets the WGS84 point, and only the marker receives the GCJ02
                // conversion below.
                missionEx.Latitude = lat2;
                missionEx.Longitude = lng2;
                MyGMapControl.ConverterLatLng(ref lat2, ref lng2, GpsDataType.WGS84, GpsDataType.GCJ02);
                if (missionEx.GMapMarker != null)
                {
                    missionEx.GMapMarker.Position = new PointLatLng(lat2, lng2);
                }
            }
        }

        /// <summary>
        /// Points DashLine1 from the centre to the start and DashLine2 from the centre to the end,
        /// creating each route on first use.
        /// </summary>
        private void CreateOrUpdateDashLine(GMapControl map)
        {
            MissionEx missionEx = this[1];
            double mapRadius = WayLineHelper.CalMapRaduis(Math.Abs(this.Raduis));
            double lat = missionEx.Latitude;
            double lng = missionEx.Longitude;
            MyGMapControl.ConverterLatLng(ref lat, ref lng, GpsDataType.WGS84, GpsDataType.GCJ02);
            global::GMap.NET.PointLatLng item = new PointLatLng(lat, lng);
            global::GMap.NET.PointLatLng point;
            MissionEx missionEx2 = this[0];
            // The start end of DashLine1 prefers the start mission's marker position, then its
            // converted coordinates, and only without a start mission is a point computed from
            // StartAngle.
            if (missionEx2 != null)
            {
                GMapMarker gmapMarker = missionEx2.GMapMarker;
                if (gmapMarker != null)
                {
                    point = gmapMarker.Position;
                }
                else
                {
                    lat = missionEx2.Latitude;
                    lng = missionEx2.Longitude;
                    MyGMapControl.ConverterLatLng(ref lat, ref lng, GpsDataType.WGS84, GpsDataType.GCJ02);
                    point = new PointLatLng(lat, lng);
                }
            }
            else
            {
                point = WayLineHelper.CalCirclePoint(item, mapRadius, this.StartAngle);
            }
            // Later calls reuse the route and regenerate its shape, so the instance already in
            // map.Markers is updated rather than replaced.
            if (this.DashLine1 == null)
            {
                this.DashLine1 = MarkUpdateHelper.CreateDashGmapRoute(map, item, point, Brushes.White, 3.0);
            }
            else
            {
                this.DashLine1.Points.Clear();
                this.DashLine1.Points.Add(item);
                this.DashLine1.Points.Add(point);
                this.DashLine1.RegenerateShape(map);
            }
            PointLatLng point2;
            if (this.EndMarker != null)
            {
                point2 = this.EndMarker.Position;
            }
            else
            {
                // The counterclockwise case uses the same sweep formula as
                // AddOrUpdateStartAndEndMarker, so the computed end matches the end marker.
                float sweepAngle = (this.IsClockwise == 0) ? this.Angle : (360f - this.Angle);
                point2 = WayLineHelper.CalCirclePoint(item, mapRadius, this.StartAngle + sweepAngle);
            }
            if (this.DashLine2 == null)
            {
                this.DashLine2 = MarkUpdateHelper.CreateDashGmapRoute(map, item, point2, Brushes.White, 3.0);
                return;
            }
            this.DashLine2.Points.Clear();
            this.DashLine2.Points.Add(item);
            this.DashLine2.Points.Add(point2);
            this.DashLine2.RegenerateShape(map);
        }

        /// <summary>
        /// Drag handlers for the centre marker; UnregisterEventForControlBar removes the same
        /// seven, and the two must stay paired.
        /// </summary>
        private void RegisterEventForControlBar(GMapMarker controlBar)
        {
            controlBar.Shape.MouseLeftButtonDown += this.ControlBar_MouseLeftButtonDown;
            controlBar.Shape.MouseMove += this.ControlBar_MouseMove;
            controlBar.Shape.MouseLeftButtonUp += this.ControlBar_MouseLeftButtonUp;
            controlBar.Shape.TouchDown += this.ControlBar_TouchDown;
            controlBar.Shape.TouchMove += this.ControlBar_TouchMove;
            controlBar.Shape.PreviewStylusDown += this.ControlBar_StylusDown;
            controlBar.Shape.TouchUp += this.ControlBar_TouchUp;
        }

        private void UnregisterEventForControlBar(GMapMarker controlBar)
        {
            controlBar.Shape.MouseLeftButtonDown -= this.ControlBar_MouseLeftButtonDown;
            controlBar.Shape.MouseMove -= this.ControlBar_MouseMove;
            controlBar.Shape.MouseLeftButtonUp -= this.ControlBar_MouseLeftButtonUp;
            controlBar.Shape.TouchDown -= this.ControlBar_TouchDown;
            controlBar.Shape.TouchMove -= this.ControlBar_TouchMove;
            controlBar.Shape.PreviewStylusDown -= this.ControlBar_StylusDown;
            controlBar.Shape.TouchUp -= this.ControlBar_TouchUp;
        }

        /// <summary>
        /// Drag handlers for the start marker, paired with UnregisterEventForStartMarker.
        /// </summary>
        private void RegisterEventForStartMarker(GMapMarker startMarker)
        {
            startMarker.Shape.MouseLeftButtonDown += this.StartMarker_MouseLeftButtonDown;
            startMarker.Shape.MouseMove += this.StartMarker_MouseMove;
            startMarker.Shape.MouseLeftButtonUp += this.StartMarker_MouseLeftButtonUp;
            startMarker.Shape.TouchDown += this.StartMarker_TouchDown;
            startMarker.Shape.TouchMove += this.StartMarker_TouchMove;
            startMarker.Shape.PreviewStylusDown += this.StartMarker_StylusDown;
            startMarker.Shape.TouchUp += this.StartMarker_TouchUp;
        }

        private void UnregisterEventForStartMarker(GMapMarker startMarker)
        {
            startMarker.Shape.MouseLeftButtonDown -= this.StartMarker_MouseLeftButtonDown;
            startMarker.Shape.MouseMove -= this.StartMarker_MouseMove;
            startMarker.Shape.MouseLeftButtonUp -= this.StartMarker_MouseLeftButtonUp;
            startMarker.Shape.TouchDown -= this.StartMarker_TouchDown;
            startMarker.Shape.TouchMove -= this.StartMarker_TouchMove;
            startMarker.Shape.PreviewStylusDown -= this.StartMarker_StylusDown;
            startMarker.Shape.TouchUp -= this.StartMarker_TouchUp;
        }

        /// <summary>
        /// Drag handlers for the end marker, paired with UnregisterEventForEndMarker.
        /// </summary>
        private void RegisterEventForEndMarker(GMapMarker EndMarker)
        {
            EndMarker.Shape.MouseLeftButtonDown += this.EndMarker_MouseLeftButtonDown;
            EndMarker.Shape.MouseMove += this.EndMarker_MouseMove;
            EndMarker.Shape.MouseLeftButtonUp += this.EndMarker_MouseLeftButtonUp;
            EndMarker.Shape.TouchDown += this.EndMarker_TouchDown;
            EndMarker.Shape.TouchMove += this.EndMarker_TouchMove;
            EndMarker.Shape.PreviewStylusDown += this.EndMarker_StylusDown;
            EndMarker.Shape.TouchUp += this.EndMarker_TouchUp;
        }

        private void UnregisterEventForEndMarker(GMapMarker EndMarker)
        {
            EndMarker.Shape.MouseLeftButtonDown -= this.EndMarker_MouseLeftButtonDown;
            EndMarker.Shape.MouseMove -= this.EndMarker_MouseMove;
            EndMarker.Shape.MouseLeftButtonUp -= this.EndMarker_MouseLeftButtonUp;
            EndMarker.Shape.TouchDown -= this.EndMarker_TouchDown;
            EndMarker.Shape.TouchMove -= this.EndMarker_TouchMove;
            EndMarker.Shape.PreviewStylusDown -= this.EndMarker_StylusDown;
            EndMarker.Shape.TouchUp -= this.EndMarker_TouchUp;
        }

        /// <summary>
        /// Creates the start and end markers on first use and repositions them afterwards: the
        /// start from the start mission, the end from the centre, radius and StartAngle plus the
        /// sweep.
        /// </summary>
        private void AddOrUpdateStartAndEndMarker(bool bUpdateStartMarker = true)
        {
            MissionEx missionEx = this[0];
            MissionEx missionEx2 = this[1];
            if (bUpdateStartMarker)
            {
                double lat = missionEx.Latitude;
                double lng = missionEx.Longitude;
                // The start mission holds WGS84, so its position is converted before it becomes a
                // marker position.
                MyGMapControl.ConverterLatLng(ref lat, ref lng, GpsDataType.WGS84, GpsDataType.GCJ02);
                if (this.StartMarker == null)
                {
                    this.StartMarker = base.CreateMarker(new PointLatLng(lat, lng), new MarkOfWayStartPoint());
                }
                else
                {
                    this.StartMarker.Position = new PointLatLng(lat, lng);
                }
            }
            // For StartAngle 90 and Angle 60, clockwise passes 150, while counterclockwise passes
            // 90 + 300 = 390.
            float sweepAngle = (this.IsClockwise == 0) ? this.Angle : (360f - this.Angle);
            double mapRadius = WayLineHelper.CalMapRaduis(Math.Abs(this.Raduis));
            // The circle point is computed around the WGS84 centre and only converted to GCJ02
            // afterwards for the marker.
            PointLatLng pointLatLng = WayLineHelper.CalCirclePoint(new PointLatLng(missionEx2.Latitude, missionEx2.Longitude), mapRadius, this.StartAngle + sweepAngle);
            double lat2 = pointLatLng.Lat;
            double lng2 = pointLatLng.Lng;
            MyGMapControl.ConverterLatLng(ref lat2, ref lng2, GpsDataType.WGS84, GpsDataType.GCJ02);
            pointLatLng.Lat = lat2;
            pointLatLng.Lng = lng2;
            if (this.EndMarker == null)
            {
                this.EndMarker = base.CreateMarker(pointLatLng, new MarkOfWayEndPoint());
                return;
            }
            this.EndMarker.Position = pointLatLng;
        }

        /// <summary>
        /// Moves the centre to follow a drag and carries the start point, end marker and dash lines
        /// along with it.
        /// </summary>
        private void UpdateCenterMarkPosition(Point clickedPoint, FrameworkElement element, GMapMarker marker)
        {
            // The pointer minus the grab offset is the shape's top-left corner, and adding half
            // the width and the full height gives its bottom centre, which is used as the marker's
            // map position; for a 28 × 40 shape grabbed at (10, 5), a pointer at (200, 300) gives
            // (204, 335).
            clickedPoint.X += element.Width / 2.0 - this._deltaPoint.X;
            clickedPoint.Y += element.Height - this._deltaPoint.Y;
            marker.Position = marker.Map.FromLocalToLatLng((int)clickedPoint.X, (int)clickedPoint.Y);
            double lat = marker.Position.Lat;
            double lng = marker.Position.Lng;
            // Converted back to WGS84 because the missions and Latitude/Longitude properties hold
            // that frame.
            MyGMapControl.ConverterLatLng(ref lat, ref lng, GpsDataType.GCJ02, GpsDataType.WGS84);
            MissionEx missionEx = this[1];
            // Both coordinates reach the centre mission before the property setters fire, so the
            // first nested refresh already sees the final centre.
            missionEx.Latitude = lat;
            missionEx.Longitude = lng;
            // These setters run the Latitude and Longitude cases, which move the start mission
            // with the centre; the calls below repeat the marker and dash line refresh for the
            // final state.
            this.Latitude = lat;
            this.Longitude = lng;
            this.AddOrUpdateStartAndEndMarker(true);
            if (this.MapView != null)
            {
                this.CreateOrUpdateDashLine(this.MapView);
            }
            base.RaiseChildrenChangedEvent(null, null, true);
        }

        /// <summary>
        /// Turns a drag of the start marker into a new StartAngle; only the pointer's direction
        /// from the centre matters, and the radius stays the same.
        /// </summary>
        private void UpdateStartMarkPosition(Point clickedPoint, FrameworkElement element, GMapMarker marker)
        {
            MissionEx missionEx = this[0];
            MissionEx missionEx2 = this[1];
            clickedPoint.X += element.Width / 2.0 - this._deltaPoint.X;
            clickedPoint.Y += element.Height - this._deltaPoint.Y;
            double lat = missionEx2.Latitude;
            double lng = missionEx2.Longitude;
            MyGMapControl.ConverterLatLng(ref lat, ref lng, GpsDataType.WGS84, GpsDataType.GCJ02);
            GPoint gpoint = marker.Map.FromLatLngToLocal(new PointLatLng(lat, lng));
            // Screen Y grows downward, so a pointer straight above the centre gives -90 + 90 = 0,
            // to the right 90, below 180 and to the left 270.
            float clickedAngle = (float)(Math.Atan2(clickedPoint.Y - gpoint.Y, clickedPoint.X - gpoint.X) / Math.PI * 180.0 + 90.0);
            double mapRadius = WayLineHelper.CalMapRaduis(Math.Abs(this.Raduis));
            PointLatLng pointLatLng = WayLineHelper.CalCirclePoint(new PointLatLng(missionEx2.Latitude, missionEx2.Longitude), mapRadius, clickedAngle);
            // StartAngle is set before the start mission moves, and its change handler only
            // redraws; the mission and markers are updated in the lines after.
            this.StartAngle = clickedAngle;
            missionEx.Latitude = pointLatLng.Lat;
            missionEx.Longitude = pointLatLng.Lng;
            this.AddOrUpdateStartAndEndMarker(true);
        }

        /// <summary>
        /// Turns a drag of the end marker into a new Angle measured from StartAngle in the arc's
        /// direction; the Angle change handler then moves the end marker.
        /// </summary>
        private void UpdateEndMarkPosition(Point clickedPoint, FrameworkElement element, GMapMarker marker)
        {
            MissionEx missionEx = this[1];
            clickedPoint.X += element.Width / 2.0 - this._deltaPoint.X;
            clickedPoint.Y += element.Height - this._deltaPoint.Y;
            double lat = missionEx.Latitude;
            double lng = missionEx.Longitude;
            MyGMapControl.ConverterLatLng(ref lat, ref lng, GpsDataType.WGS84, GpsDataType.GCJ02);
            PointLatLng point = new PointLatLng(lat, lng);
            GPoint gpoint = marker.Map.FromLatLngToLocal(point);
            float clickedAngle = (float)(Math.Atan2(clickedPoint.Y - gpoint.Y, clickedPoint.X - gpoint.X) / Math.PI * 180.0 + 90.0);
            if (this.IsClockwise == 0)
            {
                // Clockwise example: StartAngle 90 and a pointer at bearing 30 gives 30 + 360 - 90
                // = 300.
                if (clickedAngle < this.StartAngle)
                {
                    clickedAngle += 360f;
                }
                this.Angle = clickedAngle - this.StartAngle;
                return;
            }
            // Counterclockwise example: StartAngle 0 and a pointer at bearing 270 gives 270 - 360
            // = -90, so Angle becomes 90.
            if (clickedAngle > this.StartAngle)
            {
                clickedAngle -= 360f;
            }
            this.Angle = this.StartAngle - clickedAngle;
        }

        /// <summary>
        /// Starts a mouse drag of the centre marker unless another drag already owns _gestureType.
        /// </summary>
        private void ControlBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (this._gestureType != CircleAngleMissionExCollection.GestureType.None)
            {
                return;
            }
            this._gestureType = CircleAngleMissionExCollection.GestureType.ControlBar;
            FrameworkElement frameworkElement = sender as FrameworkElement;
            if (frameworkElement != null)
            {
                GMapMarker gmapMarker = frameworkElement.Tag as GMapMarker;
                if (gmapMarker != null)
                {
                    // Panning switches to the middle button for the length of the drag, so the
                    // left-button drag moves the marker instead of the map; the button-up handler
                    // switches it back.
                    gmapMarker.Map.DragButton = MouseButton.Middle;
                    this._deltaPoint = e.GetPosition(frameworkElement);
                    this._isPressedMarker = true;
                    // Capturing the mouse keeps move and button-up events coming to the shape even
                    // when the pointer leaves it.
                    Mouse.Capture(frameworkElement);
                    // Leaving the press unhandled lets later handlers on the shape run, such as
                    // the press handler attached in AddAttachElementsToMap.
                    e.Handled = false;
                    FocusManager.SetFocusedElement(Window.GetWindow(gmapMarker.Map), gmapMarker.Map);
                }
            }
        }

        private void ControlBar_MouseMove(object sender, MouseEventArgs e)
        {
            // A shared flag can freeze marker dragging for every collection.
            if (MissionExCollectionBase.IsForbinnedUIMoving)
            {
                return;
            }
            FrameworkElement frameworkElement = sender as FrameworkElement;
            if (frameworkElement != null)
            {
                GMapMarker gmapMarker = frameworkElement.Tag as GMapMarker;
                if (gmapMarker != null)
                {
                    if (this._isPressedMarker && !this._isTouchedMarker && Mouse.LeftButton == MouseButtonState.Pressed)
                    {
                        if (this._gestureType == CircleAngleMissionExCollection.GestureType.ControlBar)
                        {
                            Point position = e.GetPosition(gmapMarker.Map);
                            this.UpdateCenterMarkPosition(position, frameworkElement, gmapMarker);
                        }
                    }
                    // The move is marked handled whether or not it dragged, so the map does not
                    // also act on moves over the marker.
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Ends a centre drag: restores left-button panning, releases capture, then redraws the
        /// dash lines and notifies listeners once for the finished move.
        /// </summary>
        private void ControlBar_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement frameworkElement = sender as FrameworkElement;
            if (frameworkElement != null)
            {
                GMapMarker gmapMarker = frameworkElement.Tag as GMapMarker;
                if (gmapMarker != null)
                {
                    this._gestureType = CircleAngleMissionExCollection.GestureType.None;
                    gmapMarker.Map.DragButton = MouseButton.Left;
                    this._isPressedMarker = false;
                    Mouse.Capture(null);
                    if (this.MapView != null)
                    {
                        this.CreateOrUpdateDashLine(this.MapView);
                    }
                    base.RaiseChildrenChangedEvent(null, null, true);
                    e.Handled = false;
                }
            }
        }

        /// <summary>
        /// Starts a touch drag of the centre marker; map touch and manipulation are switched off so
        /// the finger moves the marker rather than panning or zooming the map.
        /// </summary>
        private void ControlBar_TouchDown(object sender, TouchEventArgs e)
        {
            if (this._gestureType != CircleAngleMissionExCollection.GestureType.None)
            {
                return;
            }
            this._gestureType = CircleAngleMissionExCollection.GestureType.ControlBar;
            FrameworkElement frameworkElement = sender as FrameworkElement;
            if (frameworkElement != null)
            {
                GMapMarker gmapMarker = frameworkElement.Tag as GMapMarker;
                if (gmapMarker != null)
                {
                    this._deltaPoint = e.GetTouchPoint(frameworkElement).Position;
                    this._isTouchedMarker = true;
                    frameworkElement.CaptureTouch(e.TouchDevice);
                    gmapMarker.Map.TouchEnabled = false;
                    gmapMarker.Map.IsManipulationEnabled = false;
                    e.Handled = false;
                }
            }
        }

        private void ControlBar_TouchMove(object sender, TouchEventArgs e)
        {
            if (MissionExCollectionBase.IsForbinnedUIMoving)
            {
                return;
            }
            FrameworkElement frameworkElement = sender as FrameworkElement;
            if (frameworkElement != null)
            {
                GMapMarker gmapMarker = frameworkElement.Tag as GMapMarker;
                if (gmapMarker != null)
                {
                    if (this._isTouchedMarker)
                    {
                        if (this._gestureType == CircleAngleMissionExCollection.GestureType.ControlBar)
                        {
                            Point position = e.GetTouchPoint(gmapMarker.Map).Position;
                            this.UpdateCenterMarkPosition(position, frameworkElement, gmapMarker);
                        }
                    }
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Ends a touch drag of the centre marker, re-enabling map touch and manipulation even if
        /// no capture was held, then redraws and notifies listeners.
        /// </summary>
        private void ControlBar_TouchUp(object sender, TouchEventArgs e)
        {
            FrameworkElement frameworkElement = sender as FrameworkElement;
            if (frameworkElement != null)
            {
                GMapMarker gmapMarker = frameworkElement.Tag as GMapMarker;
                if (gmapMarker != null)
                {
                    this._gestureType = CircleAngleMissionExCollection.GestureType.None;
                    if (this._isTouchedMarker)
                    {
                        this._isTouchedMarker = false;
                        frameworkElement.ReleaseTouchCapture(e.TouchDevice);
                    }
                    gmapMarker.Map.TouchEnabled = true;
                    gmapMarker.Map.IsManipulationEnabled = true;
                    if (this.MapView != null)
                    {
                        this.CreateOrUpdateDashLine(this.MapView);
                    }
                    base.RaiseChildrenChangedEvent(null, null, true);
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Marks the preview stylus press handled so it goes no further along its route.
        /// </summary>
        private void ControlBar_StylusDown(object sender, StylusDownEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Starts a mouse drag of the start marker, following the same steps as the centre marker's
        /// press handler.
        /// </summary>
        private void StartMarker_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (this._gestureType != CircleAngleMissionExCollection.GestureType.None)
            {
                return;
            }
            this._gestureType = CircleAngleMissionExCollection.GestureType.StartMarker;
            FrameworkElement frameworkElement = sender as FrameworkElement;
            if (frameworkElement != null)
            {
                GMapMarker gmapMarker = frameworkElement.Tag as GMapMarker;
                if (gmapMarker != null)
                {
                    gmapMarker.Map.DragButton = MouseButton.Middle;
                    this._deltaPoint = e.GetPosition(frameworkElement);
                    this._isPressedMarker = true;
                    Mouse.Capture(frameworkElement);
                    e.Handled = false;
                    FocusManager.SetFocusedElement(Window.GetWindow(gmapMarker.Map), gmapMarker.Map);
                }
            }
        }

        private void StartMarker_MouseMove(object sender, MouseEventArgs e)
        {
            if (MissionExCollectionBase.IsForbinnedUIMoving)
            {
                return;
            }
            FrameworkElement frameworkElement = sender as FrameworkElement;
            if (frameworkElement != null)
            {
                GMapMarker gmapMarker = frameworkElement.Tag as GMapMarker;
                if (gmapMarker != null)
                {
                    if (this._isPressedMarker && !this._isTouchedMarker && Mouse.LeftButton == MouseButtonState.Pressed)
                    {
                        if (this._gestureType == CircleAngleMissionExCollection.GestureType.StartMarker)
                        {
                            Point position = e.GetPosition(gmapMarker.Map);
                            this.UpdateStartMarkPosition(position, frameworkElement, gmapMarker);
                        }
                    }
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Ends a start-marker mouse drag; unlike the centre marker's release, this does not redraw
        /// the dash lines or notify listeners.
        /// </summary>
        private void StartMarker_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement frameworkElement = sender as FrameworkElement;
            if (frameworkElement != null)
            {
                GMapMarker gmapMarker = frameworkElement.Tag as GMapMarker;
                if (gmapMarker != null)
                {
                    this._gestureType = CircleAngleMissionExCollection.GestureType.None;
                    gmapMarker.Map.DragButton = MouseButton.Left;
                    this._isPressedMarker = false;
                    Mouse.Capture(null);
                    e.Handled = false;
                }
            }
        }

        /// <summary>
        /// Unlike the other press handlers, this one does not check _gestureType first, so a touch
        /// here takes over the gesture type even while another drag is running.
        /// </summary>
        private void StartMarker_TouchDown(object sender, TouchEventArgs e)
        {
            this._gestureType = CircleAngleMissionExCollection.GestureType.StartMarker;
            FrameworkElement frameworkElement = sender as FrameworkElement;
            if (frameworkElement != null)
            {
                GMapMarker gmapMarker = frameworkElement.Tag as GMapMarker;
                if (gmapMarker != null)
                {
                    this._deltaPoint = e.GetTouchPoint(frameworkElement).Position;
                    this._isTouchedMarker = true;
                    frameworkElement.CaptureTouch(e.TouchDevice);
                    gmapMarker.Map.TouchEnabled = false;
                    gmapMarker.Map.IsManipulationEnabled = false;
                    e.Handled = false;
                }
            }
        }

        private void StartMarker_TouchMove(object sender, TouchEventArgs e)
        {
            if (MissionExCollectionBase.IsForbinnedUIMoving)
            {
                return;
            }
            FrameworkElement frameworkElement = sender as FrameworkElement;
            if (frameworkElement != null)
            {
                GMapMarker gmapMarker = frameworkElement.Tag as GMapMarker;
                if (gmapMarker != null)
                {
                    // Any active touch drag on this shape moves the start point; _gestureType is
                    // not consulted here.
                    if (this._isTouchedMarker)
                    {
                        Point position = e.GetTouchPoint(gmapMarker.Map).Position;
                        this.UpdateStartMarkPosition(position, frameworkElement, gmapMarker);
                    }
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Ends a start-marker touch drag and restores map touch and manipulation.
        /// </summary>
        private void StartMarker_TouchUp(object sender, TouchEventArgs e)
        {
            FrameworkElement frameworkElement = sender as FrameworkElement;
            if (frameworkElement != null)
            {
                GMapMarker gmapMarker = frameworkElement.Tag as GMapMarker;
                if (gmapMarker != null)
                {
                    this._gestureType = CircleAngleMissionExCollection.GestureType.None;
                    if (this._isTouchedMarker)
                    {
                        this._isTouchedMarker = false;
                        frameworkElement.ReleaseTouchCapture(e.TouchDevice);
                    }
                    gmapMarker.Map.TouchEnabled = true;
                    gmapMarker.Map.IsManipulationEnabled = true;
                    e.Handled = true;
                }
            }
        }

        private void StartMarker_StylusDown(object sender, StylusDownEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Starts a mouse drag of the end marker; the drag changes Angle only.
        /// </summary>
        private void EndMarker_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (this._gestureType != CircleAngleMissionExCollection.GestureType.None)
            {
                return;
            }
            this._gestureType = CircleAngleMissionExCollection.GestureType.EndMarker;
            FrameworkElement frameworkElement = sender as FrameworkElement;
            if (frameworkElement != null)
            {
                GMapMarker gmapMarker = frameworkElement.Tag as GMapMarker;
                if (gmapMarker != null)
                {
                    gmapMarker.Map.DragButton = MouseButton.Middle;
                    this._deltaPoint = e.GetPosition(frameworkElement);
                    this._isPressedMarker = true;
                    Mouse.Capture(frameworkElement);
                    e.Handled = false;
                    FocusManager.SetFocusedElement(Window.GetWindow(gmapMarker.Map), gmapMarker.Map);
                }
            }
        }

        private void EndMarker_MouseMove(object sender, MouseEventArgs e)
        {
            if (MissionExCollectionBase.IsForbinnedUIMoving)
            {
                return;
            }
            FrameworkElement frameworkElement = sender as FrameworkElement;
            if (frameworkElement != null)
            {
                GMapMarker gmapMarker = frameworkElement.Tag as GMapMarker;
                if (gmapMarker != null)
                {
                    if (this._isPressedMarker && !this._isTouchedMarker && Mouse.LeftButton == MouseButtonState.Pressed)
                    {
                        if (this._gestureType == CircleAngleMissionExCollection.GestureType.EndMarker)
                        {
                            Point position = e.GetPosition(gmapMarker.Map);
                            this.UpdateEndMarkPosition(position, frameworkElement, gmapMarker);
                        }
                    }
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Ends an end-marker mouse drag; the Angle change handler has already redrawn during the
        /// drag.
        /// </summary>
        private void EndMarker_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement frameworkElement = sender as FrameworkElement;
            if (frameworkElement != null)
            {
                GMapMarker gmapMarker = frameworkElement.Tag as GMapMarker;
                if (gmapMarker != null)
                {
                    this._gestureType = CircleAngleMissionExCollection.GestureType.None;
                    gmapMarker.Map.DragButton = MouseButton.Left;
                    this._isPressedMarker = false;
                    Mouse.Capture(null);
                    e.Handled = false;
                }
            }
        }

        /// <summary>
        /// Starts a touch drag of the end marker unless another drag already owns _gestureType.
        /// </summary>
        private void EndMarker_TouchDown(object sender, TouchEventArgs e)
        {
            if (this._gestureType != CircleAngleMissionExCollection.GestureType.None)
            {
                return;
            }
            this._gestureType = CircleAngleMissionExCollection.GestureType.EndMarker;
            FrameworkElement frameworkElement = sender as FrameworkElement;
            if (frameworkElement != null)
            {
                GMapMarker gmapMarker = frameworkElement.Tag as GMapMarker;
                if (gmapMarker != null)
                {
                    this._deltaPoint = e.GetTouchPoint(frameworkElement).Position;
                    this._isTouchedMarker = true;
                    frameworkElement.CaptureTouch(e.TouchDevice);
                    gmapMarker.Map.TouchEnabled = false;
                    gmapMarker.Map.IsManipulationEnabled = false;
                    e.Handled = false;
                }
            }
        }

        private void EndMarker_TouchMove(object sender, TouchEventArgs e)
        {
            if (MissionExCollectionBase.IsForbinnedUIMoving)
            {
                return;
            }
            FrameworkElement frameworkElement = sender as FrameworkElement;
            if (frameworkElement != null)
            {
                GMapMarker gmapMarker = frameworkElement.Tag as GMapMarker;
                if (gmapMarker != null)
                {
                    if (this._isTouchedMarker)
                    {
                        if (this._gestureType == CircleAngleMissionExCollection.GestureType.EndMarker)
                        {
                            Point position = e.GetTouchPoint(gmapMarker.Map).Position;
                            this.UpdateEndMarkPosition(position, frameworkElement, gmapMarker);
                        }
                    }
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Ends an end-marker touch drag and restores map touch and manipulation.
        /// </summary>
        private void EndMarker_TouchUp(object sender, TouchEventArgs e)
        {
            FrameworkElement frameworkElement = sender as FrameworkElement;
            if (frameworkElement != null)
            {
                GMapMarker gmapMarker = frameworkElement.Tag as GMapMarker;
                if (gmapMarker != null)
                {
                    this._gestureType = CircleAngleMissionExCollection.GestureType.None;
                    if (this._isTouchedMarker)
                    {
                        this._isTouchedMarker = false;
                        frameworkElement.ReleaseTouchCapture(e.TouchDevice);
                    }
                    gmapMarker.Map.TouchEnabled = true;
                    gmapMarker.Map.IsManipulationEnabled = true;
                    e.Handled = true;
                }
            }
        }

        private void EndMarker_StylusDown(object sender, StylusDownEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// After the base handling, the press is marked handled so the map beneath does not also
        /// treat it as its own.
        /// </summary>
        protected override void RaiseMouseOrTouchDownByUIElement(object sender, RoutedEventArgs e)
        {
            base.RaiseMouseOrTouchDownByUIElement(sender, e);
            e.Handled = true;
        }

        /// <summary>
        /// Which marker a drag belongs to, with None meaning no drag is running.
        /// </summary>
        private enum GestureType
        {
            None,
            ControlBar,
            StartMarker,
            EndMarker
        }
    }
}
