/*
 * Models an area survey flight: the user shapes a polygon on a GMap.NET map with draggable corner
 * markers, and the collection, which is itself the list of MissionEx items, rebuilds its waypoint,
 * heading/gimbal and photo items from that polygon through SurveyHelper.CreateSurveyGrid. Corner,
 * midpoint-anchor, cover-mask, start/end and do-work markers are kept in fields and lists here.
 * AddAttachElementsToMap puts them on a map and remembers it, and RemoveAttachElementsFromMap
 * takes them off and forgets it. Mouse and touch handlers move markers and then call
 * OnCoverMaskAreaChanged, which rewrites existing items in place, appends or trims the rest and
 * raises one children-changed event. Parameter edits reach the same method through
 * RaisePropertyChanged and the ParamModel Value handler. Markers hold GCJ02 coordinates and
 * mission items hold WGS84, and positions are converted where they are copied from one to the
 * other.
 */
using PrireRa.IndustryToolDesktop.Actions;
using PrireRa.IndustryToolDesktop.Views;
using GalaSoft.MvvmLight.Command;
using GMap.NET;
using GMap.NET.WindowsPresentation;
using MissionPlanner.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.Copters;
using PrireRa.CommercialServices.Models;
using System.Windows.Data;
using PrireRa.IndustryToolDesktop.Converters;

namespace PrireRa.IndustryToolDesktop.Models
{
    /// <summary>
    /// 测区航线任务
    /// </summary>
    public class SurveyGridMissionExCollection : MissionExCollectionBase
    {
        #region Fields
        // ReSharper disable once InconsistentNaming
        public const double EARTH_RADIUS = 6378137.0;    //赤道半径(单位m)           
        /// <summary>
        /// Camera assigned to CameraInfo by Init. DoCalc turns its sensor size and focal length
        /// into a ground footprint. For example, at 50 m altitude the width is 6.248 × 50 / 5 =
        /// 62.48 m and the height is 4.686 × 50 / 5 = 46.86 m.
        /// </summary>
        private static readonly CameraInfo GimbalInfo = new CameraInfo { ImgWidth = 4000, ImgHeight = 3000, SensorWidth = 6.248f, SensorHeight = 4.686f, FocalLength = 5 };
        /// <summary>
        /// Pointer position inside the pressed shape, recorded on mouse or touch down. Drag updates
        /// subtract it so the marker keeps its grab point instead of jumping to the pointer.
        /// Control-bar drags and cover-mask drags both use this one field.
        /// </summary>
        private Point _deltaPoint;
        /// <summary>
        /// Set by AddAttachElementsToMap and cleared by RemoveAttachElementsFromMap. While it is
        /// null, recomputation and IsIntervals toggling change only the marker lists and put
        /// nothing on a map.
        /// </summary>
        private GMapControl _mapView;
        /// <summary>
        /// Found by UserControlLoadedCommand through the element name "txtHeadingModified".
        /// EnterCommand moves keyboard focus to it and does nothing while it is null.
        /// </summary>
        private TextBox _transferFocusTextBox;
        /// <summary>
        /// Becomes true at the end of the first OnCoverMaskAreaChanged run that gets past the early
        /// returns. Until then, turning IsIntervals on triggers a recompute instead of showing the
        /// pool, and cover-mask drags leave the pool unmoved.
        /// </summary>
        private bool _isInitedDoWorkMarkers;
        /// <summary>
        /// Pool of do-work markers reused by index on every recompute. Surplus entries are removed
        /// at the end of the run. They are on the map only while IsIntervals is true and a map is
        /// attached.
        /// </summary>
        private readonly List<GMapMarker> _doWorkMarkers = new List<GMapMarker>();
        /// <summary>
        /// Created at PointLatLng.Empty by Init. Moved to the first and last mission positions,
        /// converted to GCJ02, after each recompute and on attach.
        /// </summary>
        private GMapMarker _startMarker;
        private GMapMarker _endMarker;
        /// <summary>
        /// Mouse-drag flag. Mouse moves are ignored while _isTouchedMarker is set, so one touch
        /// drag is not also replayed as a mouse drag.
        /// </summary>
        private bool _isPressedMarker;
        private bool _isTouchedMarker;
        private bool _isBlockedRefresh = false; //批量改变参数时，先阻塞实时更新，等改完参数后，再更新

        /// <summary>
        /// Angle reaches the grid planner only for scan direction 6, after a 90-degree turn.
        /// Directions 0 to 4 replace it with fixed angles inside OnCoverMaskAreaChanged.
        /// </summary>
        private ParamModel _Angle = new ParamModel { MinValue = 0, MaxValue = 360 };
        private SurveyHelper.StartPosition _StartPosition = SurveyHelper.StartPosition.Point;
        private bool _CamDirection;
        private double _Overshoot1;
        private double _Overshoot2;
        private float _LeadIn;
        /// <summary>
        /// Overlap and Sidelap are percentages from 0 to 95. DoCalc turns them into Spacing and
        /// Distance. For example, a value of 50 keeps half of the footprint.
        /// </summary>
        private ParamModel _Overlap = new ParamModel { MinValue = 0, Value = 50, MaxValue = 95 };
        private ParamModel _Sidelap = new ParamModel { MinValue = 0, Value = 50, MaxValue = 95 };

        private bool _IsModifyHeading = true;
        private bool _IsIntervals;
        private bool _IsModifyPTZAngle = true;
        private bool _IsEnabledHeadingModified = true;
        private bool _IsEnabledRouteYaw = true;
        private bool _IsEnabledYawFallowed = true;
        private bool _IsEnabledPTZAngleModified = true;
        /// <summary>
        /// Gimbal pitch in degrees, from -90 to -30. OnCoverMaskAreaChanged encodes it into Param4
        /// of the heading item, and FixPostionByPTZ uses it to shift the polygon for oblique
        /// directions.
        /// </summary>
        private ParamModel _PTZAngle = new ParamModel { MinValue = -90, Value = -90, MaxValue = -30 };
        private ParamModel _NewHeading = new ParamModel { MinValue = 0, Value = 50, MaxValue = 360 };
        /// <summary>
        /// Flight altitude, from 10 to 3500. It is written into every waypoint item and feeds both
        /// the footprint calculation and the oblique shift.
        /// </summary>
        private ParamModel _Altitude = new ParamModel { MinValue = 10, Value = 50, MaxValue = 3500 };

        /// <summary>
        /// Values handled by the code are 0 to 6. Direction 0 forces pitch -90. Directions 1 to 4
        /// use fixed angles and headings with a polygon shift. Direction 5 runs passes 0 to 4 one
        /// after another into one list. Direction 6 flies lines turned 90 degrees from Angle.
        /// </summary>
        private int _ScanDirection;

        /// <summary>
        /// Defaults used until DoCalc or a constructor sets them. Spacing is passed to the planner
        /// and copied into Param1 of photo items.
        /// </summary>
        private float _Spacing = 10;
        private float _Distance = 20;
        private int _MinLaneSeparation;
        /// <summary>
        /// When true, every photo point also gets a SurveyGridPicture item after its waypoint.
        /// Changing it triggers a recompute through RaisePropertyChanged.
        /// </summary>
        private bool _IsIntervalAutoShooting = true;

        /// <summary>
        /// Raises the notification first and then reacts to this class's own property names.
        /// Recomputation therefore runs after bindings have seen the new value.
        /// </summary>
        protected override void RaisePropertyChanged(string name)
        {
            base.RaisePropertyChanged(name);
            switch (name)
            {
                case nameof(ScanDirection):
                    UpdateParamsByScanDirection(ScanDirection);
                    // With the block set, the PTZAngle and Angle value changes below reach
                    // ParamModel_PropertyChanged but their OnCoverMaskAreaChanged calls return at
                    // once. The single recompute after unblocking sees all the new values
                    // together.
                    _isBlockedRefresh = true;
                    // For example, direction 2: UpdateParamsByScanDirection has set NewHeading to
                    // 90, so Angle becomes (90 + 90) % 360 = 180 and pitch becomes -45.
                    PTZAngle.Value = ScanDirection == 0 ? -90 : -45;
                    Angle.Value = (NewHeading.Value + 90) % 360;
                    _isBlockedRefresh = false;
                    OnCoverMaskAreaChanged();
                    break;
                case nameof(StartPosition):
                case nameof(IsIntervalAutoShooting):
                case nameof(LeadIn):
                case nameof(Overshoot1):
                case nameof(Overshoot2):
                    OnCoverMaskAreaChanged();
                    break;
                // Lane separation is passed straight to the grid planner, so any change needs a
                // full rebuild.
                case nameof(MinLaneSeparation):
                    OnCoverMaskAreaChanged();
                    break;
                case nameof(IsIntervals):
                    if (_mapView != null)
                    {
                        // If the do-work pool was built before, its markers are re-added.
                        // Otherwise a recompute creates them, and because IsIntervals is now true,
                        // each new marker goes on the map as it is created.
                        if (IsIntervals)
                        {
                            if (_isInitedDoWorkMarkers)
                            {
                                foreach (var marker in _doWorkMarkers)
                                {
                                    _mapView.Markers.Add(marker);
                                }
                            }
                            else
                            {
                                OnCoverMaskAreaChanged();
                            }
                        }
                        else
                        {
                            foreach (var marker in _doWorkMarkers)
                            {
                                _mapView.Markers.Remove(marker);
                            }
                        }
                    }
                    break;
                case nameof(IsModifyHeading):
                    if (IsModifyHeading)
                    {
                        NewHeading.Value = (Angle.Value + 90) % 360;
                    }
                    // Only the first MOVETOPOINT item is patched here, with the same 2-or-0 rule
                    // OnCoverMaskAreaChanged uses, so toggling the heading mode avoids a full
                    // rebuild.
                    MissionEx mission = this.FirstOrDefault(x => x.Command == FlightCommand.MAV_CMD_COSTMER_MOVETOPOINT);
                    if (mission != null) mission.Param1 = IsModifyHeading ? 2 : 0;
                    break;

            }
        }

        #endregion


        #region Properies
        /// <summary>
        /// Polygon corners in drawing order, in GCJ02. AddAnchors[i] sits at the midpoint of
        /// ControlBars[i] and the next corner, wrapping to the first, so both lists must be changed
        /// together.
        /// </summary>
        public List<GMapMarker> ControlBars { get; } = new List<GMapMarker>();
        public List<GMapMarker> AddAnchors { get; } = new List<GMapMarker>();

        /// <summary>
        /// Filled polygon drawn over the survey area. Its points are rebuilt from ControlBars by
        /// RefreshCoverMask, and dragging it moves the whole survey.
        /// </summary>
        public GMapPolygon CoverMask { get; protected set; }

        /// <summary>
        /// 航线间距
        /// </summary>
        public float Spacing
        {
            // DoCalc overwrites this with a value truncated to whole metres whenever altitude,
            // overlap or sidelap changes. Setting it does not trigger a recompute.
            get { return _Spacing; }
            set
            {
                if (_Spacing != value)
                {
                    _Spacing = value;
                    RaisePropertyChanged("Spacing");
                }
            }
        }

        /// <summary>
        /// 照片间隔
        /// </summary>
        public float Distance
        {
            // Like Spacing, DoCalc recalculates this from the sidelap and footprint, and setting
            // it does not trigger a recompute.
            get { return _Distance; }
            set
            {
                if (_Distance != value)
                {
                    _Distance = value;
                    RaisePropertyChanged("Distance");
                }
            }
        }


        /// <summary>
        /// 最小航线间隔
        /// </summary>
        public int MinLaneSeparation
        {
            // Passed unchanged to SurveyHelper.CreateSurveyGrid. A change triggers a recompute.
            get { return _MinLaneSeparation; }
            set
            {
                if (_MinLaneSeparation != value)
                {
                    _MinLaneSeparation = value;
                    RaisePropertyChanged(nameof(MinLaneSeparation));
                }
            }
        }

        /// <summary>
        /// 三脚架摆放角度
        /// </summary>
        public ParamModel Angle
        {
            get { return _Angle; }
            set
            {
                if (_Angle != value)
                {
                    _Angle = value;
                    RaisePropertyChanged("Angle");
                }
            }
        }

        public SurveyHelper.StartPosition StartPosition
        {
            // Passed to the grid planner. A change triggers a recompute.
            get { return _StartPosition; }
            set
            {
                if (_StartPosition != value)
                {
                    _StartPosition = value;
                    RaisePropertyChanged("StartPosition");
                }
            }
        }

        /// <summary>
        /// 横向飞行
        /// </summary>
        public bool CamDirection
        {
            // Selects which footprint axis DoCalc pairs with overlap and which with sidelap. It is
            // read only there.
            get { return _CamDirection; }
            set
            {
                if (_CamDirection != value)
                {
                    _CamDirection = value;
                    RaisePropertyChanged("CamDirection");
                }
            }
        }

        public double Overshoot1
        {
            // Overshoot1, Overshoot2 and LeadIn are forwarded to the grid planner, and each change
            // triggers a recompute.
            get { return _Overshoot1; }
            set
            {
                if (_Overshoot1 != value)
                {
                    _Overshoot1 = value;
                    RaisePropertyChanged("Overshoot1");
                }
            }
        }

        public double Overshoot2
        {
            get { return _Overshoot2; }
            set
            {
                if (_Overshoot2 != value)
                {
                    _Overshoot2 = value;
                    RaisePropertyChanged("Overshoot2");
                }
            }
        }

        public float LeadIn
        {
            get { return _LeadIn; }
            set
            {
                if (_LeadIn != value)
                {
                    _LeadIn = value;
                    RaisePropertyChanged("LeadIn");
                }
            }
        }

        /// <summary>
        /// 照片航向重叠率
        /// </summary>
        public ParamModel Overlap
        {
            get { return _Overlap; }
            set
            {
                if (_Overlap != value)
                {
                    _Overlap = value;
                    RaisePropertyChanged("Overlap");
                }
            }
        }

        /// <summary>
        /// 照片旁向重叠率
        /// </summary>
        public ParamModel Sidelap
        {
            get { return _Sidelap; }
            set
            {
                if (_Sidelap != value)
                {
                    _Sidelap = value;
                    RaisePropertyChanged("Sidelap");
                }
            }
        }

        public bool IsIntervals
        {
            get { return _IsIntervals; }
            set
            {
                // Controls whether the do-work markers are shown. The reaction is in
                // RaisePropertyChanged.
                if (_IsIntervals != value)
                {
                    _IsIntervals = value;
                    RaisePropertyChanged(nameof(IsIntervals));
                }
            }
        }

        /// <summary>
        /// DoCalc does nothing while this is null.
        /// </summary>
        public CameraInfo CameraInfo { get; set; }

        public bool IsModifyHeading
        {
            // Written into Param1 of the first MOVETOPOINT item (2 when true, 0 when false). While
            // true, an Angle change makes NewHeading follow as (Angle + 90) % 360.
            get { return _IsModifyHeading; }
            set
            {
                if (_IsModifyHeading != value)
                {
                    _IsModifyHeading = value;
                    RaisePropertyChanged(nameof(IsModifyHeading));
                }
            }
        }

        public bool IsModifyPTZAngle
        {
            // Written into Param3 of the heading item as 1 or 0.
            get { return _IsModifyPTZAngle; }
            set
            {
                if (_IsModifyPTZAngle != value)
                {
                    _IsModifyPTZAngle = value;
                    RaisePropertyChanged(nameof(IsModifyPTZAngle));
                }
            }
        }

        public bool IsIntervalAutoShooting
        {
            get { return _IsIntervalAutoShooting; }
            set
            {
                if (_IsIntervalAutoShooting != value)
                {
                    _IsIntervalAutoShooting = value;
                    RaisePropertyChanged(nameof(IsIntervalAutoShooting));
                }
            }
        }
        public bool IsEnabledHeadingModified
        {
            // IsEnabledHeadingModified, IsEnabledRouteYaw, IsEnabledPTZAngleModified and
            // IsEnabledYawFallowed are set only by UpdateParamsByScanDirection. Within this class
            // only IsEnabledYawFallowed is read back.
            get { return _IsEnabledHeadingModified; }
            set
            {
                if (_IsEnabledHeadingModified != value)
                {
                    _IsEnabledHeadingModified = value;
                    RaisePropertyChanged(nameof(IsEnabledHeadingModified));
                }
            }
        }

        public bool IsEnabledRouteYaw
        {
            get { return _IsEnabledRouteYaw; }
            set
            {
                if (_IsEnabledRouteYaw != value)
                {
                    _IsEnabledRouteYaw = value;
                    RaisePropertyChanged(nameof(IsEnabledRouteYaw));
                }
            }
        }

        public bool IsEnabledPTZAngleModified
        {
            get { return _IsEnabledPTZAngleModified; }
            set
            {
                if (_IsEnabledPTZAngleModified != value)
                {
                    _IsEnabledPTZAngleModified = value;
                    RaisePropertyChanged(nameof(IsEnabledPTZAngleModified));
                }
            }
        }

        public bool IsEnabledYawFallowed
        {
            get { return _IsEnabledYawFallowed; }
            set
            {
                if (_IsEnabledYawFallowed != value)
                {
                    _IsEnabledYawFallowed = value;
                    RaisePropertyChanged(nameof(IsEnabledYawFallowed));
                }
            }
        }

        public ParamModel PTZAngle
        {
            // Value changes of the instance created with the object trigger a recompute through
            // ParamModel_PropertyChanged.
            get { return _PTZAngle; }
            set
            {
                if (_PTZAngle != value)
                {
                    _PTZAngle = value;
                    RaisePropertyChanged(nameof(PTZAngle));
                }
            }
        }

        public ParamModel NewHeading
        {
            // Used as the route yaw for scan direction 6. Directions 0 to 4 replace it with fixed
            // values. Changing its Value alone does not trigger a recompute.
            get { return _NewHeading; }
            set
            {
                if (_NewHeading != value)
                {
                    _NewHeading = value;
                    RaisePropertyChanged(nameof(NewHeading));
                }
            }
        }

        /// <summary>
        /// 扫描方向
        /// </summary>
        public int ScanDirection
        {
            // A change updates the enabled flags and headings, resets pitch and Angle, then
            // recomputes once. See RaisePropertyChanged.
            get { return _ScanDirection; }
            set
            {
                if (_ScanDirection != value)
                {
                    _ScanDirection = value;
                    RaisePropertyChanged(nameof(ScanDirection));
                }
            }
        }

        public ParamModel Altitude
        {
            // A Value change rewrites the altitude of every existing item, recomputes Spacing and
            // Distance and rebuilds the grid.
            get { return _Altitude; }
            set
            {
                if (_Altitude != value)
                {
                    _Altitude = value;
                    RaisePropertyChanged(nameof(Altitude));
                }
            }
        }

        #endregion

        #region Commands

        private ICommand _UserControlLoadedCommand;
        public ICommand UserControlLoadedCommand
        {
            get
            {
                // Looks the text box up by name in the loaded element's name scope. If no element
                // has that name, the field is set to null.
                return _UserControlLoadedCommand ?? (_UserControlLoadedCommand = new RelayCommand<FrameworkElement>(e => _transferFocusTextBox = e.FindName("txtHeadingModified") as TextBox));
            }
        }

        private ICommand _EnterCommand;
        public ICommand EnterCommand
        {
            get
            {
                // Enter moves focus to the heading text box found on load.
                return _EnterCommand ?? (_EnterCommand = new RelayCommand<UIElement>(e => {
                    LogHelper.MainLog.Debug("EnterCommand -> SurveyGridMissionExCollection");
                    _transferFocusTextBox?.Focus();
                }));
            }
        }
        private ICommand _IncreaseParamValueCommand;
        public ICommand IncreaseParamValueCommand
        {
            get
            {
                // Steps the ParamModel bound as the element's DataContext by 1. Any other
                // DataContext is ignored. The resulting Value change reaches
                // ParamModel_PropertyChanged like any other edit.
                return _IncreaseParamValueCommand ?? (_IncreaseParamValueCommand = new RelayCommand<FrameworkElement>(e => { LogHelper.MainLog.Debug("SurveyGridMissionExCollection -> IncreaseParamValueCommand"); if (e.DataContext is ParamModel param) param.Value += 1; }));
            }
        }
        private ICommand _DecreaseParamValueCommand;
        public ICommand DecreaseParamValueCommand
        {
            get
            {
                // Mirror of IncreaseParamValueCommand that subtracts 1.
                return _DecreaseParamValueCommand ?? (_DecreaseParamValueCommand = new RelayCommand<FrameworkElement>(e => { LogHelper.MainLog.Debug("SurveyGridMissionExCollection -> DecreaseParamValueCommand"); if (e.DataContext is ParamModel param) param.Value -= 1; }));
            }
        }
        #endregion

        #region Ctor

        public SurveyGridMissionExCollection()
        {
            // Creates an empty survey with no corners, so nothing is planned until
            // RefreshControlBars supplies points.
            Init();
        }

        public SurveyGridMissionExCollection(IEnumerable<PointLatLng> areaPoints, float alt, bool bBuildCollectionAtOnce = true, float lineDistance = 20, float lineSpace = 0, float angle = 0, SurveyHelper.StartPosition startPosition = SurveyHelper.StartPosition.Point) : base(areaPoints, alt, bBuildCollectionAtOnce)
        {
            // Init must run first because it hooks the ParamModel handlers and creates CoverMask
            // and the start/end markers that later steps use.
            Init();
            Altitude.Value = alt;
            // When bBuildCollectionAtOnce is true, RefreshControlBars calls DoCalc, which replaces
            // these Spacing and Distance values with ones derived from the camera. The passed
            // values survive only when it is false.
            Spacing = lineSpace;
            Distance = lineDistance;
            Angle.Value = angle;
            StartPosition = startPosition;
            RefreshControlBars(areaPoints, bBuildCollectionAtOnce);
        }

        public SurveyGridMissionExCollection(double lat, double lng, float alt) : base(lat, lng, alt)
        {
            Init();
            Altitude.Value = alt;
            // Default four-corner area built from fixed degree offsets around the given point.
            List<PointLatLng> areaPoints = new List<PointLatLng>
            {
                new PointLatLng(lat - 0.00082499999552965164,lng - 0.00082499999552965164),
                new PointLatLng(lat -0.00054999999701976776,lng + 0.00054999999701976776),
                new PointLatLng(lat + 0.00054999999701976776,lng + 0.00054999999701976776),
                new PointLatLng(lat + 0.00054999999701976776,lng - 0.00054999999701976776),
            };
            Spacing = 0;
            Distance = 20;
            Angle.Value = 0;
            StartPosition = SurveyHelper.StartPosition.Point;
            RefreshControlBars(areaPoints, true);
        }
        #endregion

        #region Public methods

        public override void Dispose()
        {
            // Unhooks the handlers added by Init and releases the marker lists. Removing items
            // from a map is left to RemoveAttachElementsFromMap.
            CoverMask.PropertyChanged -= CoverMask_PropertyChanged;
            Angle.PropertyChanged -= ParamModel_PropertyChanged;
            Altitude.PropertyChanged -= ParamModel_PropertyChanged;
            PTZAngle.PropertyChanged -= ParamModel_PropertyChanged;
            NewHeading.PropertyChanged -= ParamModel_PropertyChanged;
            Overlap.PropertyChanged -= ParamModel_PropertyChanged;
            Sidelap.PropertyChanged -= ParamModel_PropertyChanged;
            DisposeControlBars();
            DisposeAddAnchors();
            base.Dispose();
        }

        public override MissionExCollectionBase CopyAsNewInstance()
        {
            // The copy gets the current corners, altitude, Distance, Spacing, angle and start
            // position. Passing false means its RefreshControlBars builds markers and the mask but
            // plans no missions. Overlap, pitch, scan direction and the flags keep their defaults.
            var inst = new SurveyGridMissionExCollection(ControlBars.Select(x => x.Position), Altitude.Value, false, Distance, Spacing, Angle.Value, _StartPosition);
            return inst;
        }

        public override void AddAttachElementsToMap(GMapControl map, bool isSimpleToShow)
        {
            // Remembers the map so later recomputes can add or remove do-work markers directly.
            if (map == null) return;
            _mapView = map;
            var markers = map.Markers;
            foreach (var marker in ControlBars)
            {
                markers.Add(marker);
            }
            foreach (var marker in AddAnchors)
            {
                markers.Add(marker);
            }
            if (CoverMask != null)
            {
                GMapPolygon poly = CoverMask;
                markers.Add(poly);
                if (poly.Shape == null)
                {
                    // A polygon that has never been on a map has no Shape yet. Regenerating it
                    // first lets the Tag and the drag handlers be attached below.
                    poly.RegenerateShape(_mapView);
                }
                if (poly.Shape is FrameworkElement frameworkElement)
                {
                    // The drag handlers find the polygon through the shape's Tag.
                    frameworkElement.Tag = poly;
                    RegisterEventsForCoverMask(poly);
                }
            }
            if (IsIntervals && _mapView != null)
            {
                foreach (var marker in _doWorkMarkers)
                {
                    _mapView.Markers.Add(marker);
                }
            }
            // Scan direction 5 runs several fixed passes, so the corner-insert anchors are hidden
            // there.
            foreach (var marker in AddAnchors)
            {
                if (marker.Shape != null)
                {
                    marker.Shape.Visibility = ScanDirection == 5 ? Visibility.Hidden : Visibility.Visible;
                }
            }
            MissionEx first;
            MissionEx last;
            // Start and end markers are positioned here only while they are still at (0, 0), that
            // is before any recompute has placed them. The end marker uses the last GoToAction
            // item rather than the last item.
            if (_startMarker.Position.Lat == 0 && _startMarker.Position.Lng == 0)
            {
                if ((first = this.FirstOrDefault()) != null)
                {
                    double lat = first.Latitude;
                    double lng = first.Longitude;
                    MyGMapControl.ConverterLatLng(ref lat, ref lng, GpsDataType.WGS84, GpsDataType.GCJ02);
                    _startMarker.Position = new PointLatLng(lat, lng);
                }
            }
            if (_endMarker.Position.Lat == 0 && _endMarker.Position.Lng == 0)
            {
                if ((last = this.LastOrDefault(x => x.Action is GoToAction)) != null)
                {
                    double lat = last.Latitude;
                    double lng = last.Longitude;
                    MyGMapControl.ConverterLatLng(ref lat, ref lng, GpsDataType.WGS84, GpsDataType.GCJ02);
                    _endMarker.Position = new PointLatLng(lat, lng);
                }
            }
            markers.Add(_startMarker);
            markers.Add(_endMarker);
            // Re-applies the enabled flags and fixed heading for the current direction. This
            // forces IsModifyHeading to true for directions 0 to 5.
            UpdateParamsByScanDirection(ScanDirection);
        }

        public override void RemoveAttachElementsFromMap(GMapControl map, bool isSimpleToShow)
        {
            // Removes everything AddAttachElementsToMap added. Do-work markers are removed only
            // when IsIntervals is true, because only then were they added.
            if (map == null) return;
            var markeres = map.Markers;
            foreach (var marker in ControlBars)
            {
                markeres.Remove(marker);
            }
            foreach (var marker in AddAnchors)
            {
                markeres.Remove(marker);
            }
            if (CoverMask != null)
            {
                GMapPolygon poly = CoverMask;
                markeres.Remove(poly);
                if (poly.Shape != null)
                {
                    UnregisterEventsForCoverMask(poly);
                }
            }
            if (IsIntervals && _mapView != null)
            {
                foreach (var marker in _doWorkMarkers)
                {
                    markeres.Remove(marker);
                }
            }
            markeres.Remove(_startMarker);
            markeres.Remove(_endMarker);
            // After this, recomputes no longer touch any map.
            _mapView = null;
        }

        public override IEnumerable<System.Windows.Media.PathSegment> OnMergeingPath(GMapControl map, Point offsetSrc)
        {
            // Yields one line segment per InnerGoTo item, converted to GCJ02 and then to map
            // pixels relative to offsetSrc. Heading and photo items share their waypoint's
            // position and are skipped.
            foreach (var item in this)
            {
                if (item.Action is InnerGoToAction)
                {
                    double lat = item.Latitude;
                    double lng = item.Longitude;
                    MyGMapControl.ConverterLatLng(ref lat, ref lng, GpsDataType.WGS84, GpsDataType.GCJ02);
                    var pos = map.FromLatLngToLocal(new PointLatLng(lat, lng));
                    yield return new LineSegment { Point = new System.Windows.Point(pos.X - offsetSrc.X, pos.Y - offsetSrc.Y) };
                }
            }
        }

        /// <summary>
        /// 更新三个红色小圆点的位置
        /// </summary>
        public virtual void RefreshControlBars(IEnumerable<PointLatLng> points, bool bBuildCollectionAtOnce = true)
        {
            // Rebuilds corners, anchors and the mask from the points. With bBuildCollectionAtOnce
            // false, Spacing, Distance and the mission items are left as they are.
            DisposeAddAnchors();
            DisposeControlBars();
            InitControlBars(points);
            InitAddAnchors();
            RefreshCoverMask(ControlBars.Select(x => x.Position));
            if (bBuildCollectionAtOnce)
            {
                DoCalc();
                OnCoverMaskAreaChanged();
            }
        }

        public override void ReCalStetch(FlightParamInfo info, ref double stretch, ref double seconds)
        {
            // Adds to the caller's totals rather than resetting them. Each InnerGoTo item adds its
            // distance from the item before it, which may be a heading or photo item at the same
            // spot, and the horizontal travel time when it is a number. It also adds turn time
            // when another item follows.
            MissionEx lastItem = null;
            for (int i = 0; i < this.Count; i++)
            {
                MissionEx item = this[i];
                if (lastItem != null
                    && item.Action is InnerGoToAction)
                {
                    double dis = MyGMapControl.CalcDistance(item.Latitude, item.Longitude, lastItem.Latitude, lastItem.Longitude);
                    double timespan = WayLineHelper.CalHorizontalTimespan(dis, info.Wpnav_speed, info.Wpnav_accel);
                    if (!double.IsNaN(timespan))
                    {
                        seconds += timespan;
                    }
                    stretch += dis;
                    if (i < Count - 1)
                    {
                        MissionEx next = this[i + 1];
                        if (next != null)
                        {
                            // 转弯计算
                            seconds += WayLineHelper.CalTurnAroundTimespan(lastItem, next, item, info.Angle_yaw_speed, info.Angle_yaw_acc);
                        }
                    }
                }
                lastItem = item;
            }
        }

        public override void ChangeAttachedUIElementVisibleState(bool isVisibled)
        {
            // Toggles only the mask, anchors and corners. Start, end and do-work markers keep
            // their visibility.
            var poly = CoverMask;
            if (poly != null)
            {
                var coverMaskUI = poly.Shape;
                if (coverMaskUI != null) coverMaskUI.Visibility = isVisibled ? Visibility.Visible : Visibility.Hidden;
            }
            foreach (var anchor in AddAnchors)
            {
                if (anchor != null)
                {
                    var controlUI = anchor.Shape;
                    if (controlUI != null) controlUI.Visibility = isVisibled ? Visibility.Visible : Visibility.Hidden;
                }
            }
            foreach (var controlBar in ControlBars)
            {
                if (controlBar != null)
                {
                    var controlUI = controlBar.Shape;
                    if (controlUI != null) controlUI.Visibility = isVisibled ? Visibility.Visible : Visibility.Hidden;
                }
            }
        }
        #endregion

        #region private methods

        private void Init()
        {
            // Shared by every constructor. It must run before any ParamModel Value is set so the
            // handlers and markers exist.
            ActionType = FlightActionType.SurveyGrid;
            Action = new SurveyGridAction();

            CameraInfo = GimbalInfo;
            #region CoverMask
            // A single (0, 0) point lets the polygon exist before the first corners arrive. The
            // PropertyChanged hook styles its shape whenever it is regenerated.
            CoverMask = new GMapPolygon(new List<PointLatLng> { new PointLatLng(0, 0) });
            CoverMask.PropertyChanged += CoverMask_PropertyChanged;
            #endregion

            #region Start/END
            var markOfWayStartPoint = new MarkOfWayStartPoint();
            _startMarker =
                MarkUpdateHelper.CreateGmapMarker(PointLatLng.Empty, MarkerType.UserDefine, markOfWayStartPoint);

            var markOfWayEndPoint = new MarkOfWayEndPoint();
            _endMarker = MarkUpdateHelper.CreateGmapMarker(PointLatLng.Empty, MarkerType.UserDefine, markOfWayEndPoint);
            #endregion

            // Only Angle, PTZAngle, Altitude, Overlap and Sidelap have branches in the handler.
            // NewHeading is hooked but ignored there.
            Angle.PropertyChanged += ParamModel_PropertyChanged;
            Altitude.PropertyChanged += ParamModel_PropertyChanged;
            PTZAngle.PropertyChanged += ParamModel_PropertyChanged;
            NewHeading.PropertyChanged += ParamModel_PropertyChanged;
            Overlap.PropertyChanged += ParamModel_PropertyChanged;
            Sidelap.PropertyChanged += ParamModel_PropertyChanged;
        }

        protected bool OnCoverMaskAreaChanged()
        {

            // Returns false when refresh is blocked, when the planner returns no route, or when a
            // SubMissionCountChanging listener marks the event handled. It returns true after
            // rewriting the list. missionCount is the next index to write, and it keeps growing
            // across passes.
            if (_isBlockedRefresh) return false;
            List<MissionEx> modifiedRange = null;
            List<MissionEx> deletedItems = null;
            int missionCount = 0;
            int doWorkMarkerCount = 0;
            // For direction 5 the loop starts at 0 and runs passes 0 to 4, stopping before 5. For
            // any other direction it starts and ends at that direction, so it runs once.
            var _ScanDirection = ScanDirection == 5 ? 0 : ScanDirection;

            float angle = Angle.Value;
            float pitch = PTZAngle.Value;
            float route_yaw = NewHeading.Value;
            var onTheWayPhotoAll = IsIntervalAutoShooting;
            // The loop variable shadows the field name. The property ScanDirection is still the
            // user's choice.
            for (; _ScanDirection <= ScanDirection && _ScanDirection != 5; _ScanDirection++) //loop ScanDirection
            {
                List<PointLatLngAlt> aa = null;
                if (ControlBars.Any())
                {
                    // Every pass starts from fresh copies of the corners at the current altitude,
                    // so the shift applied for one direction never carries into the next pass.
                    var temp = ControlBars.Select(x => new PointLatLngAlt() { Alt = Altitude.Value, Lat = x.Position.Lat, Lng = x.Position.Lng }).ToList();
                    FixPostionByPTZ(temp, _ScanDirection);
                    switch (_ScanDirection)
                    {
                        // Directions 0 to 4 use fixed grid angles and route yaws, and direction 0
                        // also forces pitch -90. These locals go to the planner and into Param2
                        // and Param4.
                        case 0:
                            angle = 0;
                            route_yaw = 90;
                            pitch = -90;
                            break;
                        case 1:
                            angle = 90;
                            route_yaw = 180;
                            pitch = PTZAngle.Value;
                            break;
                        case 2:
                            angle = 0;
                            route_yaw = 90;
                            pitch = PTZAngle.Value;
                            break;
                        case 3:
                            angle = -90;
                            route_yaw = 0;
                            pitch = PTZAngle.Value;
                            break;
                        case 4:
                            angle = -180;
                            route_yaw = -90;
                            pitch = PTZAngle.Value;
                            break;
                        // For example, Angle 30 gives grid angle 120 and route yaw 210.
                        case 6:
                            // 航线方向和测区角度方向垂直
                            angle = (angle + 90) % 360;
                            route_yaw = (angle + 90) % 360;
                            break;
                    }
                    // The grid angle is passed as angle - 1.2.
                    SurveyHelper.CreateSurveyGrid(temp,
                        Altitude.Value,
                        Distance,
                        Spacing,
                        angle - 1.2,
                        Overshoot1,
                        Overshoot2,
                        StartPosition,
                        MinLaneSeparation,
                        LeadIn,
                        out aa);
                    if (aa != null)
                    {
                        // The listener receives the count of planned point kinds that can become
                        // items, plus one, added to what earlier passes have already written.
                        int aaCount = aa.Count(x => x.Tag == SurveyHelper.StateFlyMissionPoint
                            || x.Tag == SurveyHelper.StateTakePhotoPoint
                            || x.Tag == SurveyHelper.StateTurnAroundPoint
                            || x.Tag == SurveyHelper.StateNoTakePhotoPoint);
                        var e = new SubMissionCountChangingEventArgs { NewCount = missionCount + aaCount + 1 };
                        RaiseSubMissionCountChanging(e);
                        // On a veto, items already rewritten by an earlier pass are still
                        // announced before returning. Items beyond them keep their previous
                        // content.
                        if (e.Handled == true)
                        {
                            if (missionCount > 0) RaiseChildrenChangedEvent(deletedItems, modifiedRange);
                            return false;
                        }
                    }
                    else
                    {
                        // 未规划出测区路线
                        return false;
                    }
                }
                // 去重合，加快速度
                var _aaCount = aa == null ? 0 : aa.Count;
                // prePoint holds the planner's previous point in its own coordinates, so
                // consecutive duplicates are skipped before conversion.
                var prePoint = PointLatLngAlt.Zero;
                for (int i = 0; i < _aaCount; i++) //loop SurveyHelper.CreateSurveyGrid
                {
                    var p = aa[i];
                    var lat = p.Lat;
                    var lng = p.Lng;

                    #region 转换经纬度
                    // The planner works in map (GCJ02) coordinates and mission items are stored in
                    // WGS84.
                    MyGMapControl.ConverterLatLng(ref lat, ref lng, GpsDataType.GCJ02, GpsDataType.WGS84);
                    #endregion
                    // The first point of each pass, whatever its tag, becomes a waypoint with
                    // Param1 1 followed by a MOVETOPOINT item that carries heading mode, route yaw
                    // × 100, gimbal flag and encoded pitch.
                    if (i == 0)
                    {
                        MissionEx currentMission;
                        ObtainMissionFromExistedList(missionCount, out currentMission, ref modifiedRange);
                        currentMission.Command = FlightCommand.MAV_CMD_NAV_WAYPOINT;
                        currentMission.Latitude = lat;
                        currentMission.Longitude = lng;
                        currentMission.Altitude = Altitude.Value;
                        currentMission.ActionType = FlightActionType.InnerGoTo;
                        currentMission.Param1 = 1;
                        missionCount++;

                        ObtainMissionFromExistedList(missionCount, out currentMission, ref modifiedRange);
                        currentMission.Param1 = IsModifyHeading ? 2 : 0;
                        currentMission.Param2 = route_yaw * 100;
                        currentMission.Param3 = IsModifyPTZAngle ? 1 : 0;
                        // For example, pitch -90 gives 1500 + 400 = 1900, pitch -45 gives 1700 and
                        // pitch -30 gives about 1633.3.
                        currentMission.Param4 = 1500 - 200f / 45 * pitch;
                        currentMission.ActionType = FlightActionType.MoveToPoint;
                        currentMission.Command = FlightCommand.MAV_CMD_COSTMER_MOVETOPOINT;
                        currentMission.Latitude = lat;
                        currentMission.Longitude = lng;
                        missionCount++;
                    }
                    else if (p.Tag == SurveyHelper.StateFlyMissionPoint || p.Tag == SurveyHelper.StateTurnAroundPoint)
                    {
                        // 经纬度不相同 才添加进mission
                        if (p.Lat != prePoint.Lat || p.Lng != prePoint.Lng || p.Alt != prePoint.Alt)
                        {
                            MissionEx currentMission;
                            ObtainMissionFromExistedList(missionCount, out currentMission, ref modifiedRange);
                            currentMission.Command = FlightCommand.MAV_CMD_NAV_WAYPOINT;
                            currentMission.Latitude = lat;
                            currentMission.Longitude = lng;
                            currentMission.Altitude = Altitude.Value;
                            currentMission.ActionType = FlightActionType.InnerGoTo;
                            missionCount++;
                        }
                    }
                    else if (p.Tag == SurveyHelper.StateTakePhotoPoint)
                    {
                        // 经纬度不相同 才添加进mission
                        if (p.Lat != prePoint.Lat || p.Lng != prePoint.Lng || p.Alt != prePoint.Alt)
                        {
                            MissionEx m;
                            ObtainMissionFromExistedList(missionCount, out m, ref modifiedRange);
                            m.Command = FlightCommand.MAV_CMD_NAV_WAYPOINT;
                            m.Latitude = lat;
                            m.Longitude = lng;
                            m.Altitude = Altitude.Value;
                            m.ActionType = FlightActionType.InnerGoTo;
                            missionCount++;
                        }
                        if (onTheWayPhotoAll)
                        {
                            MissionEx mission;
                            ObtainMissionFromExistedList(missionCount, out mission, ref modifiedRange);
                            mission.Command = FlightCommand.MAV_CMD_COSTMER_SURVERYGRID;
                            mission.Latitude = lat;
                            mission.Longitude = lng;
                            mission.Param1 = Spacing;
                            mission.Param3 = 1;
                            mission.Param4 = 2;
                            mission.ActionType = FlightActionType.SurveyGridPicture;
                            missionCount++;
                        }
                    }
                    else if (p.Tag == SurveyHelper.StateNoTakePhotoPoint)
                    {
                        MissionEx m;
                        ObtainMissionFromExistedList(missionCount, out m, ref modifiedRange);
                        m.Command = FlightCommand.MAV_CMD_NAV_WAYPOINT;
                        m.Latitude = lat;
                        m.Longitude = lng;
                        m.Altitude = Altitude.Value;
                        m.ActionType = FlightActionType.InnerGoTo;
                        missionCount++;
                        if (onTheWayPhotoAll)
                        {
                            MissionEx mission;
                            ObtainMissionFromExistedList(missionCount, out mission, ref modifiedRange);
                            mission.Command = FlightCommand.MAV_CMD_COSTMER_SURVERYGRID;
                            mission.Latitude = lat;
                            mission.Longitude = lng;
                            mission.ActionType = FlightActionType.SurveyGridPicture;
                            missionCount++;
                        }
                    }
                    else if (p.Tag == SurveyHelper.StateDoWorkPoint)
                    {
                        #region Heigher Level
                        GMapMarker doWorkMarker;
                        if (_doWorkMarkers.Count > doWorkMarkerCount)
                        {
                            doWorkMarker = _doWorkMarkers[doWorkMarkerCount];
                            doWorkMarker.Position = (PointLatLng)p;
                        }
                        else
                        {
                            doWorkMarker = MarkUpdateHelper.CreateGmapMarker((PointLatLng)p, MarkerType.UserDefine, new MarkOfPlacemark { IsHitTestVisible = false });
                            _doWorkMarkers.Add(doWorkMarker);
                            if (IsIntervals && _mapView != null)
                            {
                                _mapView.Markers.Add(doWorkMarker);
                            }
                        }
                        doWorkMarkerCount++;
                        #endregion
                    }
                    // After the last point's own items, each pass ends with a MOVETOPOINT item
                    // with Param1 3 at that position.
                    if (i == _aaCount - 1)
                    {
                        MissionEx currentMission;
                        ObtainMissionFromExistedList(missionCount, out currentMission, ref modifiedRange);
                        currentMission.Param1 = 3;
                        currentMission.ActionType = FlightActionType.MoveToPoint;
                        currentMission.Command = FlightCommand.MAV_CMD_COSTMER_MOVETOPOINT;
                        currentMission.Latitude = lat;
                        currentMission.Longitude = lng;
                        missionCount++;
                    }

                    prePoint = p;
                }
            }
            // For example, with 40 existing items and 35 written, indexes 39 down to 35 are
            // removed from the end and collected as deleted items.
            int exceedMissionsCount = missionCount - this.Count;
            if (exceedMissionsCount < 0)
            {
                int lastMissionIndex = this.Count;
                deletedItems = new List<MissionEx>();
                for (int i = lastMissionIndex - 1; i >= lastMissionIndex + exceedMissionsCount; i--)
                {
                    deletedItems.Add(this[i]);
                    this.RemoveAt(i);
                }
            }
            // Pooled markers beyond the ones used in this run are taken off the map and dropped.
            for (int i = _doWorkMarkers.Count - 1; i >= doWorkMarkerCount; i--)
            {
                if (_mapView != null) _mapView.Markers.Remove(_doWorkMarkers[i]);
                _doWorkMarkers.RemoveAt(i);
            }
            // One event reports both the appended items, collected through
            // ObtainMissionFromExistedList, and the removed items for the whole rebuild.
            RaiseChildrenChangedEvent(deletedItems, modifiedRange);
            _isInitedDoWorkMarkers = true;
            foreach (var anchor in AddAnchors)
            {
                if (anchor.Shape != null)
                {
                    anchor.Shape.Visibility = ScanDirection == 5 ? Visibility.Hidden : Visibility.Visible;
                }
            }

            // Start and end markers follow the first and last items of the new list, converted
            // back to GCJ02 for display.
            MissionEx firstMission = this.FirstOrDefault();
            MissionEx lastMission = this.LastOrDefault();
            if (firstMission != null)
            {
                double lat = firstMission.Latitude;
                double lng = firstMission.Longitude;
                MyGMapControl.ConverterLatLng(ref lat, ref lng, GpsDataType.WGS84, GpsDataType.GCJ02);
                _startMarker.Position = new PointLatLng(lat, lng);
            }
            if (lastMission != null)
            {
                double lat = lastMission.Latitude;
                double lng = lastMission.Longitude;
                MyGMapControl.ConverterLatLng(ref lat, ref lng, GpsDataType.WGS84, GpsDataType.GCJ02);
                _endMarker.Position = new PointLatLng(lat, lng);
            }
            return true;
        }

        /// <summary>
        /// Replaces the polygon's points with the given list. The shape is regenerated only when
        /// the polygon is already on a map.
        /// </summary>
        private void RefreshCoverMask(IEnumerable<PointLatLng> positions)
        {
            if (CoverMask != null)
            {
                CoverMask.Points.Clear();
                foreach (var point in positions)
                {
                    CoverMask.Points.Add(point);
                }
                if (CoverMask.Map != null)
                {
                    CoverMask.RegenerateShape(CoverMask.Map);
                }
            }
        }

        /// <summary>
        /// Shifts the corner copies so an oblique camera covers the drawn area. The shift distance
        /// is tan(90 + pitch) × altitude metres, converted to degrees. Direction 0 leaves the
        /// points as they are.
        /// </summary>
        private void FixPostionByPTZ(List<PointLatLngAlt> points, int scanDirection)
        {
            double fix = 0;
            double h = 0;
            if (scanDirection > 0)
            {
                // For example, pitch -45 and altitude 50 give tan 45° × 50 = 50 m. For direction 1
                // that moves each latitude by about 0.000449 degrees.
                h = Math.Tan((90 + PTZAngle.Value) * Math.PI / 180) * Altitude.Value;
            }
            switch (scanDirection)
            {
                case 1:
                    fix = h;
                    foreach (var p in points)
                    {
                        p.Lat += GetMoveLat(fix);
                    }
                    break;
                case 2:
                    fix = h;
                    foreach (var p in points)
                    {
                        p.Lng -= GetMoveLng(p.Lat, fix);
                    }
                    break;
                case 3:
                    fix = h;
                    foreach (var p in points)
                    {
                        p.Lat -= GetMoveLat(fix);
                    }
                    break;
                case 4:
                    fix = h;
                    foreach (var p in points)
                    {
                        p.Lng += GetMoveLng(p.Lat, fix);
                    }
                    break;
                // Direction 6 splits h by Angle. The cosine part moves latitude, the sine part
                // moves longitude, and the longitude step uses the latitude already shifted.
                case 6:
                    double lat = Math.Sin(Angle.Value * Math.PI / 180) * h;
                    double lng = Math.Cos(Angle.Value * Math.PI / 180) * h;
                    foreach (var p in points)
                    {
                        p.Lat += GetMoveLat(lng);
                        p.Lng += GetMoveLng(p.Lat, lat);
                    }
                    break;
            }

        }

        /// <summary>
        /// Oblique directions enable the pitch edit, and only directions above 5 enable the heading
        /// edits. For any other direction, IsModifyHeading is forced to true. Direction 5 leaves
        /// NewHeading unchanged.
        /// </summary>
        private void UpdateParamsByScanDirection(int scanDirection)
        {
            IsEnabledPTZAngleModified = (scanDirection != 0);
            IsEnabledHeadingModified = scanDirection > 5;
            IsEnabledRouteYaw = scanDirection > 5;
            IsEnabledYawFallowed = scanDirection > 5;
            if (!IsEnabledYawFallowed)
            {
                IsModifyHeading = true;
            }
            if (scanDirection == 1 || scanDirection == 6)
            {
                NewHeading.Value = 180;
            }
            else if (scanDirection == 2)
            {
                NewHeading.Value = 90;
            }
            else if (scanDirection == 3 || scanDirection == 0)
            {
                NewHeading.Value = 0;
            }
            else if (scanDirection == 4)
            {
                NewHeading.Value = 270;
            }
        }

        /// <summary>
        /// Reuses the item at index i, clearing Param1 to Param4 and returning true. Otherwise it
        /// appends a new item, records it in the list passed by reference (created on first use)
        /// and returns false. Callers overwrite position, command and action type, but altitude
        /// only on waypoints.
        /// </summary>
        private bool ObtainMissionFromExistedList(int i, out MissionEx mission, ref List<MissionEx> addedItems)
        {
            if (i < this.Count)
            {
                mission = this[i];
                mission.Param1 = 0;
                mission.Param2 = 0;
                mission.Param3 = 0;
                mission.Param4 = 0;
                return true;
            }
            else
            {
                if (addedItems == null) addedItems = new List<MissionEx>();
                mission = new MissionEx();
                this.Add(mission);
                addedItems.Add(mission);
            }
            return false;
        }

        /// <summary>
        /// Recomputes Spacing and Distance from the camera footprint at the current altitude. Any
        /// exception is swallowed and leaves both unchanged.
        /// </summary>
        private void DoCalc()
        {
            if (this.CameraInfo != null)
            {
                try
                {
                    var inf = this.CameraInfo;
                    double fov_h, fov_v;
                    GetFOV(Altitude.Value, inf.SensorWidth, inf.SensorHeight, inf.FocalLength, out fov_h, out fov_v);

                    // For example, at 50 m with 50 percent overlap and sidelap and CamDirection
                    // false: Spacing = (int)(0.5 × 62.48) = 31 and Distance = (int)(0.5 × 46.86) =
                    // 23.
                    Spacing = (int)((1 - Overlap.Value / 100) * (CamDirection ? fov_v : fov_h));
                    Distance = (int)((1 - Sidelap.Value / 100) * (CamDirection ? fov_h : fov_v));
                }
                catch { }
            }
        }

        /// <summary>
        /// Similar triangles: footprint = sensor size × altitude / focal length. The × 1000 and /
        /// 1000 cancel, so the result is in the altitude's unit when sensor size and focal length
        /// share a unit.
        /// </summary>
        private static void GetFOV(double flyAlt, double sensorWidth, double sensorHeight, double focalLength, out double fovH, out double fovV)
        {
            // ALT / FOCAL = ALTINm / MMINSENSOR 
            double focal = focalLength;
            double mminfocal = (1000 * flyAlt) / focal;

            double hfov = (sensorWidth * mminfocal) / 1000;
            double vfov = (sensorHeight * mminfocal) / 1000;
            fovH = hfov;
            fovV = vfov;
        }

        /// <summary>
        /// Writes the private field named "_" plus fieldName declared on Mission, bypassing the
        /// property setter and whatever it raises. If no such field exists, GetField returns null
        /// and SetValue throws.
        /// </summary>
        private static void SetValueReflection(PrireRa.Copters.Mission mission, string fieldName, object value)
        {
            var field = typeof(PrireRa.Copters.Mission)
                .GetField("_" + fieldName, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            field.SetValue(mission, value);
        }
        #endregion

        #region Event Handler & Utils Methods

        /// <summary>
        /// With three or more corners this creates one anchor per edge. Anchor i is at the midpoint
        /// of corner i and corner i + 1, and the last anchor closes the polygon back to corner 0.
        /// Each anchor is wired for mouse and touch inserts.
        /// </summary>
        protected void InitAddAnchors()
        {
            GMapMarker lastMarker = null;
            for (int i = 0; i < ControlBars.Count; i++)
            {
                lastMarker = (i == ControlBars.Count - 1 && i > 1) ? (ControlBars.FirstOrDefault() ?? null) : ControlBars[i + 1];
                if (lastMarker != null)
                {
                    PointLatLng position = new PointLatLng
                    {
                        Lat = (lastMarker.Position.Lat + ControlBars[i].Position.Lat) / 2,
                        Lng = (lastMarker.Position.Lng + ControlBars[i].Position.Lng) / 2
                    };
                    var newAddAnchor = CreateMarker(position, new MarkOfAddAnchor());
                    newAddAnchor.Shape.MouseLeftButtonDown += AddAnchor_MouseLeftButtonDown;
                    newAddAnchor.Shape.MouseLeftButtonUp += Anchor_MouseLeftButtonUp;
                    newAddAnchor.Shape.TouchDown += AddAnchor_MouseLeftButtonDown;
                    newAddAnchor.Shape.TouchUp += Anchor_MouseLeftButtonUp;
                    AddAnchors.Add(newAddAnchor);
                }
                lastMarker = ControlBars[i];
            }
        }

        /// <summary>
        /// Walks backwards so RemoveAt does not shift entries still to be visited. It only unhooks
        /// handlers and empties the list.
        /// </summary>
        protected void DisposeAddAnchors()
        {
            for (int i = AddAnchors.Count - 1; i >= 0; i--)
            {
                AddAnchors[i].Shape.MouseLeftButtonDown -= AddAnchor_MouseLeftButtonDown;
                AddAnchors[i].Shape.MouseLeftButtonUp -= Anchor_MouseLeftButtonUp;
                AddAnchors[i].Shape.TouchDown -= AddAnchor_MouseLeftButtonDown;
                AddAnchors[i].Shape.TouchUp -= Anchor_MouseLeftButtonUp;
                AddAnchors.RemoveAt(i);
            }
        }

        /// <summary>
        /// Corners are created in the given order, which is the polygon's vertex order.
        /// </summary>
        protected void InitControlBars(IEnumerable<PointLatLng> points)
        {
            foreach (var point in points)
            {
                var controlBar = CreateMarker(point, new MarkOfCircleCenter());
                RegisterEventForControlBar(controlBar);
                ControlBars.Add(controlBar);
            }
        }

        /// <summary>
        /// Unhooks every corner before clearing the list so the shapes no longer call back into
        /// this instance.
        /// </summary>
        protected void DisposeControlBars()
        {
            foreach (var controlBar in ControlBars)
            {
                UnregisterEventForControlBar(controlBar);
            }
            ControlBars.Clear();
        }

        /// <summary>
        /// Mouse, touch and stylus handlers make the corner draggable. The delete command on
        /// MarkOfCircleCenter shapes removes the corner.
        /// </summary>
        private void RegisterEventForControlBar(GMapMarker controlBar)
        {
            controlBar.Shape.MouseLeftButtonDown += ControlBar_MouseLeftButtonDown;
            controlBar.Shape.MouseMove += ControlBar_MouseMove;
            controlBar.Shape.MouseLeftButtonUp += ControlBar_MouseLeftButtonUp;
            controlBar.Shape.TouchDown += ControlBar_TouchDown;
            controlBar.Shape.TouchMove += ControlBar_TouchMove;
            controlBar.Shape.PreviewStylusDown += ControlBar_StylusDown;
            controlBar.Shape.TouchUp += ControlBar_TouchUp;

            if (controlBar.Shape is MarkOfCircleCenter markOfCenter)
            {
                markOfCenter.DeleteCommandExecuted += ControlBar_DeleteCommandExecuted;
            }
        }

        private void UnregisterEventForControlBar(GMapMarker controlBar)
        {
            controlBar.Shape.MouseLeftButtonDown -= ControlBar_MouseLeftButtonDown;
            controlBar.Shape.MouseMove -= ControlBar_MouseMove;
            controlBar.Shape.MouseLeftButtonUp -= ControlBar_MouseLeftButtonUp;
            controlBar.Shape.TouchDown -= ControlBar_TouchDown;
            controlBar.Shape.TouchMove -= ControlBar_TouchMove;
            controlBar.Shape.PreviewStylusDown -= ControlBar_StylusDown;
            controlBar.Shape.TouchUp -= ControlBar_TouchUp;
            if (controlBar.Shape is MarkOfCircleCenter markOfCenter)
            {
                markOfCenter.DeleteCommandExecuted -= ControlBar_DeleteCommandExecuted;
            }
        }

        /// <summary>
        /// The same drag pattern as for corners, except that moving the mask translates the whole
        /// survey instead of one corner.
        /// </summary>
        private void RegisterEventsForCoverMask(GMapMarker marker)
        {
            marker.Shape.MouseLeftButtonDown += CoverMask_MouseLeftButtonDown;
            marker.Shape.MouseMove += CoverMask_MouseMove;
            marker.Shape.MouseLeftButtonUp += CoverMask_MouseLeftButtonUp;
            marker.Shape.TouchDown += CoverMask_TouchDown;
            marker.Shape.TouchMove += CoverMask_TouchMove;
            marker.Shape.PreviewStylusDown += CoverMask_StylusDown;
            marker.Shape.TouchUp += CoverMask_TouchUp;
        }

        private void UnregisterEventsForCoverMask(GMapMarker marker)
        {
            marker.Shape.MouseLeftButtonDown -= CoverMask_MouseLeftButtonDown;
            marker.Shape.MouseMove -= CoverMask_MouseMove;
            marker.Shape.MouseLeftButtonUp -= CoverMask_MouseLeftButtonUp;
            marker.Shape.TouchDown -= CoverMask_TouchDown;
            marker.Shape.TouchMove -= CoverMask_TouchMove;
            marker.Shape.PreviewStylusDown -= CoverMask_StylusDown;
            marker.Shape.TouchUp -= CoverMask_TouchUp;
        }

        /// <summary>
        /// Hooks the same handlers as InitAddAnchors, for anchors created later by an insert.
        /// </summary>
        private void RegisterEventsForAddAnchor(GMapMarker newAddAnchor)
        {
            newAddAnchor.Shape.MouseLeftButtonDown += AddAnchor_MouseLeftButtonDown;
            newAddAnchor.Shape.MouseLeftButtonUp += Anchor_MouseLeftButtonUp;
            newAddAnchor.Shape.TouchDown += AddAnchor_MouseLeftButtonDown;
            newAddAnchor.Shape.TouchUp += Anchor_MouseLeftButtonUp;
        }

        private void UnregisterEventsForAddAnchor(GMapMarker newAddAnchor)
        {
            newAddAnchor.Shape.MouseLeftButtonDown -= AddAnchor_MouseLeftButtonDown;
            newAddAnchor.Shape.MouseLeftButtonUp -= Anchor_MouseLeftButtonUp;
            newAddAnchor.Shape.TouchDown -= AddAnchor_MouseLeftButtonDown;
            newAddAnchor.Shape.TouchUp -= Anchor_MouseLeftButtonUp;
        }

        /// <summary>
        /// Moves one corner to the pointer, optionally rebuilds the missions, then re-centres its
        /// two anchors and the mask. It returns the rebuild result, or true when no rebuild was
        /// asked for.
        /// </summary>
        protected bool UpdateControlBarPosition(Point clickedPoint, FrameworkElement element, GMapMarker marker, bool bUpdateConverMaskAtSameTime = true)
        {
            // Pointer minus grab offset is the shape's top-left, and adding half the width and the
            // full height gives its bottom centre. For example, a 20×30 shape grabbed at (5, 10)
            // with the pointer at (200, 300) maps to (205, 320).
            clickedPoint.X += element.Width / 2 - _deltaPoint.X;
            clickedPoint.Y += element.Height - _deltaPoint.Y;
            bool isSuccessful = true;
            marker.Position = marker.Map.FromLocalToLatLng((int)clickedPoint.X, (int)clickedPoint.Y);
            if (bUpdateConverMaskAtSameTime)
            {
                isSuccessful = OnCoverMaskAreaChanged();
            }
            UpdateAddAnchorAccordingToControlBar(marker);
            RefreshCoverMask(ControlBars.Select(x => x.Position));
            return isSuccessful;
        }

        /// <summary>
        /// Re-centres the anchor before the corner (index i - 1, or the last anchor when i is 0 and
        /// there are more than two corners) and anchor i after it. Anchor i uses the next corner,
        /// wrapping to corner 0.
        /// </summary>
        protected void UpdateAddAnchorAccordingToControlBar(GMapMarker controlBar)
        {
            int i = ControlBars.IndexOf(controlBar);
            if (i != -1)
            {
                int previousIndex = -1;
                if (i > 0)
                {
                    previousIndex = i - 1;
                }
                else if (ControlBars.Count > 2)
                {
                    previousIndex = ControlBars.Count - 1;
                }
                if (previousIndex >= 0 && previousIndex < AddAnchors.Count)
                {
                    AddAnchors[previousIndex].Position = new PointLatLng
                    {
                        Lat = (controlBar.Position.Lat + ControlBars[previousIndex].Position.Lat) / 2,
                        Lng = (controlBar.Position.Lng + ControlBars[previousIndex].Position.Lng) / 2
                    };
                }

                int nextIndex = -1;
                if (i < ControlBars.Count - 1)
                {
                    nextIndex = i + 1;
                }
                else
                {
                    if (ControlBars.Count > 2)
                    {
                        nextIndex = 0;
                    }
                }
                if (i < AddAnchors.Count)
                {
                    AddAnchors[i].Position = new PointLatLng
                    {
                        Lat = (controlBar.Position.Lat + ControlBars[nextIndex].Position.Lat) / 2,
                        Lng = (controlBar.Position.Lng + ControlBars[nextIndex].Position.Lng) / 2
                    };
                }
            }
        }

        /// <summary>
        /// Moves the marker by the pointer and then shifts every corner, anchor, mission item,
        /// start/end marker and, once built, each do-work marker by the same degree offset. The
        /// grid is not re-planned.
        /// </summary>
        private void UpdatePositionByElement(Point clickPoint, GMapMarker marker)
        {
            clickPoint.X += 0 - _deltaPoint.X;
            clickPoint.Y += 0 - _deltaPoint.Y;
            var originPosition = marker.Position;
            marker.Position = marker.Map.FromLocalToLatLng((int)clickPoint.X, (int)clickPoint.Y);

            // For example, if the mask moves from latitude 30.0010 to 30.0012, latOffset is
            // -0.0002, and subtracting it raises every latitude by 0.0002.
            double latOffset = originPosition.Lat - marker.Position.Lat;
            double lngOffset = originPosition.Lng - marker.Position.Lng;
            foreach (var cb in ControlBars)
            {
                cb.Position = new PointLatLng(cb.Position.Lat - latOffset, cb.Position.Lng - lngOffset);
            }
            foreach (var cb in AddAnchors)
            {
                cb.Position = new PointLatLng(cb.Position.Lat - latOffset, cb.Position.Lng - lngOffset);
            }
            foreach (var mission in this)
            {
                if (mission != null)
                {
                    mission.Latitude -= latOffset;
                    mission.Longitude -= lngOffset;
                }

            }
            if (_isInitedDoWorkMarkers)
            {
                foreach (var m in _doWorkMarkers)
                {
                    m.Position = new PointLatLng(m.Position.Lat - latOffset, m.Position.Lng - lngOffset);
                }
            }
            _startMarker.Position = new PointLatLng(_startMarker.Position.Lat - latOffset, _startMarker.Position.Lng - lngOffset);
            _endMarker.Position = new PointLatLng(_endMarker.Position.Lat - latOffset, _endMarker.Position.Lng - lngOffset);

            RefreshCoverMask(ControlBars.Select(x => x.Position));
            RaiseChildrenChangedEvent(null, null);
        }

        /// <summary>
        /// Metres to degrees of latitude: 360 / (2π × 6378137) ≈ 8.98e-6 degrees per metre.
        /// </summary>
        private static double GetMoveLat(double latMovement)
        {
            return 360.0 / (2.0 * Math.PI * EARTH_RADIUS) * latMovement;
        }

        /// <summary>
        /// Metres to degrees of longitude, widened by 1 / cos(latitude). For example, at latitude
        /// 60, 50 m is about 0.000898 degrees.
        /// </summary>
        private static double GetMoveLng(double lat, double lngMovement)
        {
            return 360.0 / (2.0 * Math.PI * EARTH_RADIUS * Math.Cos(lat * Math.PI / 180)) * lngMovement;
        }

        /// <summary>
        /// Pressing anchor i inserts a new corner at its position, as index i + 1. Map touch and
        /// manipulation stay off until the anchor is released.
        /// </summary>
        private void AddAnchor_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (IsForbinnedUIMoving) return;
            if (!(sender is FrameworkElement element && element.Tag is GMapMarker marker)) return;
            var map = marker.Map;
            int index = AddAnchors.IndexOf(marker);
            map.TouchEnabled = false;
            map.IsManipulationEnabled = false;
            GMapMarker nextMarker = null;
            // The next corner is taken from the count before the insert, wrapping to the first
            // corner for the closing edge. With two or fewer corners no extra anchor is added.
            if (ControlBars.Count > 2)
            {
                if (index >= ControlBars.Count - 1)
                {
                    nextMarker = ControlBars.FirstOrDefault();
                }
                else
                {
                    nextMarker = ControlBars[index + 1];
                }
            }
            // The new corner is only put on the map here. The mask and missions are rebuilt on the
            // next corner drag.
            var controlBar = new MarkOfCircleCenter();
            var newControlBar = CreateMarker(marker.Position, controlBar);
            RegisterEventForControlBar(newControlBar);
            ControlBars.Insert(index + 1, newControlBar);
            map.Markers.Add(newControlBar);

            if (nextMarker != null)
            {
                var newAddAnchorPosition = new PointLatLng
                {
                    Lat = (newControlBar.Position.Lat + nextMarker.Position.Lat) / 2,
                    Lng = (newControlBar.Position.Lng + nextMarker.Position.Lng) / 2
                };

                var newAddAnchor = CreateMarker(newAddAnchorPosition, new MarkOfAddAnchor());
                RegisterEventsForAddAnchor(newAddAnchor);
                AddAnchors.Insert(index + 1, newAddAnchor);
                map.Markers.Add(newAddAnchor);
            }

            // The pressed anchor moves to the midpoint between corner index and the new corner.
            // The added anchor covers the other half of the split edge.
            var newMarkerPosition = new PointLatLng
            {
                Lat = (newControlBar.Position.Lat + ControlBars[index].Position.Lat) / 2,
                Lng = (newControlBar.Position.Lng + ControlBars[index].Position.Lng) / 2
            };
            marker.Position = newMarkerPosition;
            e.Handled = true;
        }

        /// <summary>
        /// Gives touch and manipulation back to the map after an anchor press.
        /// </summary>
        protected void Anchor_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (IsForbinnedUIMoving) return;
            if (!(sender is FrameworkElement element && element.Tag is GMapMarker marker)) return;
            var map = marker.Map;
            map.TouchEnabled = true;
            map.IsManipulationEnabled = true;
        }

        /// <summary>
        /// A corner can be deleted only while more than three remain, so the polygon keeps at least
        /// three. Otherwise a message box is shown.
        /// </summary>
        private void ControlBar_DeleteCommandExecuted(object sender, RoutedEventArgs e)
        {
            if (IsForbinnedUIMoving) return;
            if (ControlBars.Count > 3)
            {
                if (!(sender is FrameworkElement element && element.Tag is GMapMarker marker)) return;
                int i = ControlBars.IndexOf(marker);
                if (i >= 0 && marker.Map != null)
                {
                    var markers = marker.Map.Markers;
                    GMapMarker nextMarker = null;
                    GMapMarker prevMarker = null;
                    if (ControlBars.Count > 2)
                    {
                        prevMarker = (i == 0) ? ControlBars.LastOrDefault() : ControlBars[i - 1];
                        nextMarker = (i + 1 > ControlBars.Count - 1) ? ControlBars.FirstOrDefault() : ControlBars[i + 1];
                    }
                    ControlBars.RemoveAt(i);
                    markers.Remove(marker);
                    UnregisterEventForControlBar(marker);

                    // Anchor i belonged to the edge leaving the deleted corner, so it goes with
                    // it.
                    var addAnchor = AddAnchors[i];
                    AddAnchors.RemoveAt(i);
                    markers.Remove(addAnchor);
                    UnregisterEventsForAddAnchor(addAnchor);

                    // The anchor of the edge entering the deleted corner now spans prev to next
                    // and is re-centred. When the first corner is deleted, that anchor is the last
                    // one.
                    int index = (i == 0) ? (AddAnchors.Count - 1) : (i - 1);

                    if (nextMarker != null && prevMarker != null)
                    {
                        var newPosition = new PointLatLng
                        {
                            Lat = (prevMarker.Position.Lat + nextMarker.Position.Lat) / 2,
                            Lng = (prevMarker.Position.Lng + nextMarker.Position.Lng) / 2
                        };
                        AddAnchors[index].Position = newPosition;
                    }
                    RefreshCoverMask(ControlBars.Select(x => x.Position));
                    OnCoverMaskAreaChanged();
                }
            }
            else
            {
                PrireRaMessageBox.Show(App.LangMgr.GetResource("SPController.SmallAreaToControl"), "", PrireraMessageBoxButton.Close, PrireraMessageBoxImage.Information);
            }
        }

        /// <summary>
        /// Runs each time the polygon regenerates its Shape and restyles the new Path. Its stroke
        /// thickness is bound to IsModifyHeading through BooleanToStokeThicknessConverter with
        /// parameter "2".
        /// </summary>
        private void CoverMask_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(GMapMarker.Shape))
            {
                Path path = (sender as GMapPolygon).Shape as Path;
                if (path != null)
                {
                    path.Fill = new SolidColorBrush(Color.FromArgb(88, 0, 126, 255));
                    path.Stroke = System.Windows.Media.Brushes.White;
                    path.DataContext = this;
                    path.IsHitTestVisible = true;
                    path.Opacity = 1;
                    Binding binding = new Binding("IsModifyHeading") { ConverterParameter = "2", Converter = new PrireRa.IndustryToolDesktop.Converters.BooleanToStokeThicknessConverter() };
                    path.SetBinding(Shape.StrokeThicknessProperty, binding);
                }
            }
        }

        /// <summary>
        /// Switching the map's drag button to Middle keeps a left drag from panning the map while a
        /// corner is held. Mouse capture keeps move events coming when the pointer leaves the small
        /// shape.
        /// </summary>
        private void ControlBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!(sender is FrameworkElement element && element.Tag is GMapMarker marker)) return;
            marker.Map.DragButton = MouseButton.Middle;
            _deltaPoint = e.GetPosition(element);
            _isPressedMarker = true;
            Mouse.Capture(element);
            e.Handled = true;
            FocusManager.SetFocusedElement(Window.GetWindow(marker.Map), marker.Map);
        }

        /// <summary>
        /// The corner follows the mouse only after a left press on a corner and not during a touch
        /// drag. It is skipped while IsForbinnedUIMoving is set.
        /// </summary>
        private void ControlBar_MouseMove(object sender, MouseEventArgs e)
        {
            if (IsForbinnedUIMoving) return;
            if (!(sender is FrameworkElement element && element.Tag is GMapMarker marker)) return;
            if (_isPressedMarker && !_isTouchedMarker && Mouse.LeftButton == MouseButtonState.Pressed)
            {
                var clickedPoint = e.GetPosition(marker.Map);
                UpdateControlBarPosition(clickedPoint, element, marker);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Restores left-button map panning and releases capture.
        /// </summary>
        private void ControlBar_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!(sender is FrameworkElement element && element.Tag is GMapMarker marker)) return;
            marker.Map.DragButton = MouseButton.Left;
            _isPressedMarker = false;
            Mouse.Capture(null);
            e.Handled = true;
        }

        /// <summary>
        /// Touch capture and disabling map manipulation keep the map from panning or zooming under
        /// the finger.
        /// </summary>
        private void ControlBar_TouchDown(object sender, TouchEventArgs e)
        {
            if (!(sender is FrameworkElement element && element.Tag is GMapMarker marker)) return;
            _deltaPoint = e.GetTouchPoint(element).Position;
            _isTouchedMarker = true;
            element.CaptureTouch(e.TouchDevice);
            marker.Map.TouchEnabled = false;
            marker.Map.IsManipulationEnabled = false;
            e.Handled = true;
        }

        /// <summary>
        /// Each touch move rebuilds the whole grid through UpdateControlBarPosition.
        /// </summary>
        private void ControlBar_TouchMove(object sender, TouchEventArgs e)
        {
            if (IsForbinnedUIMoving) return;
            if (!(sender is FrameworkElement element && element.Tag is GMapMarker marker)) return;
            if (_isTouchedMarker)
            {
                var clickedPoint = e.GetTouchPoint(marker.Map).Position;
                UpdateControlBarPosition(clickedPoint, element, marker);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Map touch is re-enabled even when no touch drag was active.
        /// </summary>
        private void ControlBar_TouchUp(object sender, TouchEventArgs e)
        {
            if (!(sender is FrameworkElement element && element.Tag is GMapMarker marker)) return;
            if (_isTouchedMarker)
            {
                _isTouchedMarker = false;
                element.ReleaseTouchCapture(e.TouchDevice);
            }
            marker.Map.TouchEnabled = true;
            marker.Map.IsManipulationEnabled = true;
            e.Handled = true;
        }

        /// <summary>
        /// Marking the stylus press as handled stops its further routing.
        /// </summary>
        private void ControlBar_StylusDown(object sender, StylusDownEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Like a corner press, it also raises RaiseMouseOrTouchDownByUIElement for listeners
        /// outside this class.
        /// </summary>
        private void CoverMask_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!(sender is FrameworkElement element && element.Tag is GMapMarker marker)) return;
            marker.Map.DragButton = MouseButton.Middle;
            _deltaPoint = e.GetPosition(element);
            _isPressedMarker = true;
            Mouse.Capture(element);
            RaiseMouseOrTouchDownByUIElement(sender, e);
            e.Handled = true;
            FocusManager.SetFocusedElement(Window.GetWindow(marker.Map), marker.Map);
        }

        /// <summary>
        /// Mask moves translate everything through UpdatePositionByElement rather than rebuilding
        /// the grid.
        /// </summary>
        private void CoverMask_MouseMove(object sender, MouseEventArgs e)
        {
            if (!IsForbinnedUIMoving && _isPressedMarker && !_isTouchedMarker && Mouse.LeftButton == MouseButtonState.Pressed)
            {
                if (sender is FrameworkElement element && element.Tag is GMapMarker marker)
                {
                    var clickedPoint = e.GetPosition(marker.Map);
                    UpdatePositionByElement(clickedPoint, marker);
                }
            }
            e.Handled = true;
        }

        private void CoverMask_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (sender is FrameworkElement element && element.Tag is GMapMarker marker)
            {
                marker.Map.DragButton = MouseButton.Left;
                _isPressedMarker = false;
                Mouse.Capture(null);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Like ControlBar_TouchDown, it also raises RaiseMouseOrTouchDownByUIElement.
        /// </summary>
        private void CoverMask_TouchDown(object sender, TouchEventArgs e)
        {
            if (sender is FrameworkElement element && element.Tag is GMapMarker marker)
            {
                _deltaPoint = e.GetTouchPoint(element).Position;
                _isTouchedMarker = true;
                element.CaptureTouch(e.TouchDevice);
                marker.Map.TouchEnabled = false;
                marker.Map.IsManipulationEnabled = false;
                RaiseMouseOrTouchDownByUIElement(sender, e);
            }
            e.Handled = true;
        }

        private void CoverMask_TouchMove(object sender, TouchEventArgs e)
        {
            if (!IsForbinnedUIMoving && _isTouchedMarker)
            {
                if (sender is FrameworkElement element && element.Tag is GMapMarker marker)
                {
                    var clickedPoint = e.GetTouchPoint(marker.Map).Position;
                    UpdatePositionByElement(clickedPoint, marker);
                }
            }
            e.Handled = true;
        }

        /// <summary>
        /// Touch and manipulation are restored only when a touch drag was active.
        /// </summary>
        private void CoverMask_TouchUp(object sender, TouchEventArgs e)
        {
            if (sender is FrameworkElement element && _isTouchedMarker)
            {
                if (element.Tag is GMapMarker marker)
                {
                    _isTouchedMarker = false;
                    element.ReleaseTouchCapture(e.TouchDevice);
                    marker.Map.TouchEnabled = true;
                    marker.Map.IsManipulationEnabled = true;
                }
            }
            e.Handled = true;
        }

        /// <summary>
        /// Marks the stylus press as handled, as for corners.
        /// </summary>
        private void CoverMask_StylusDown(object sender, StylusDownEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Reacts only to Value changes. Angle and PTZAngle rebuild the grid, and Angle first
        /// updates NewHeading when heading follow is on. Altitude and the overlap values also rerun
        /// DoCalc first, because Spacing and Distance depend on them. Each branch sets IsModified.
        /// </summary>
        private void ParamModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Value")
            {
                if (sender == Angle || sender == PTZAngle)
                {
                    if (sender == Angle)
                    {
                        if (IsModifyHeading)
                        {
                            NewHeading.Value = (Angle.Value + 90) % 360;
                        }
                    }
                    OnCoverMaskAreaChanged();

                    IsModified = true;
                }
                else if (sender == Altitude)
                {
                    // Existing items get the new altitude before the rebuild. Heading and picture
                    // items rewritten later keep it, because ObtainMissionFromExistedList does not
                    // reset altitude.
                    foreach (var mission in this)
                    {
                        SetValueReflection(mission, "Altitude", Altitude.Value);
                    }
                    DoCalc();
                    OnCoverMaskAreaChanged();

                    IsModified = true;
                }
                else if (sender == Overlap || sender == Sidelap)
                {
                    DoCalc();
                    OnCoverMaskAreaChanged();

                    IsModified = true;
                }
            }
        }

        #endregion
    }
}
