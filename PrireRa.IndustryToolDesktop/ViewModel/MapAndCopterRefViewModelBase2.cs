/*
 * Abstract WPF view-model base that owns one GMap.NET map control and layers several features on
 * it: address search pins, a two-touch gesture, area polygons from a spreadsheet reader, no-fly
 * circles loaded from a GeoJSON file, waypoint marker creation, and offline tile prefetching and
 * import. The constructor builds the map, wires its input, zoom and position events, points
 * Markers at the control's own collection, and posts provider selection and search setup to the UI
 * thread it captured. Mission, area and no-fly coordinates are held in WGS84 and converted to
 * GCJ02 before being drawn, and map positions are converted back when written into missions.
 * Background tasks reach the UI through RunOnUIThread, and shared marker collections are
 * registered for cross-thread binding with this instance as the lock. Derived classes fill in
 * saving, key handling and double-touch behaviour through virtual hooks, and Dispose detaches
 * handlers, stops caching, clears markers and unregisters messages.
 */
using PrireRa.CommercialServices.Clients.Interfaces;
using PrireRa.CommercialServices.Models;
using PrireRa.Copters;
using PrireRa.Geography;
using PrireRa.IndustryToolDesktop.Helpers;
using static PrireRa.IndustryToolDesktop.Helpers.SystemEnvir;
using PrireRa.IndustryToolDesktop.Managers;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.Views;
using PrireRa.VersionControl.Model;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using GMap.NET;
using GMap.NET.MapProviders;
using GMap.NET.WindowsPresentation;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Threading;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    /// <summary>
    /// Each derived view-model gets its own map control, but the no-fly zone list, its loaded flag
    /// and the largest radius are static, so every instance shares them.
    /// </summary>
    public abstract class MapAndCopterRefViewModelBase2 : CopterRefViewModelBase
    {
        #region 搜索地点

        private string _SearchAddressString;
        private bool _IsOpenedSearching;
        private bool _IsSearching;
        private GeocodingProvider _gdProvider;
        private GMapMarker _SelectedGMapMarker;
        private readonly ObservableCollection<GMapMarker> _placemarkers = new ObservableCollection<GMapMarker>();

        /// <summary>
        /// Every change of text starts a search. Emptying the text instead removes the previous
        /// result pins from both the map's Markers and Placemarkers, since each pin lives in both
        /// collections and must leave both to disappear.
        /// </summary>
        public string SearchAddressString
        {
            get => _SearchAddressString;
            set
            {
                if (Set(ref _SearchAddressString, value))
                {
                    if(!string.IsNullOrEmpty(_SearchAddressString))
                        SearchAddress(_SearchAddressString);
                    else
                    {
                        foreach (var item in Placemarkers)
                        {
                            Markers.Remove(item);
                        }
                        Placemarkers.Clear();
                    }
                }
            }
        }
            
        /// <summary>
        /// Closing the search panel resets the text, which through SearchAddressString's setter
        /// also removes any result pins from the map.
        /// </summary>
        public bool IsOpenedSearching
        {
            get => _IsOpenedSearching;
            set
            {
                if (Set(ref _IsOpenedSearching, value))
                {
                    if (!_IsOpenedSearching)
                    {
                        SearchAddressString = string.Empty;
                    }
                }
            }
        }
            
        public bool IsSearching
        {
            get => _IsSearching;
            set => Set(ref _IsSearching, value);
        }
            
        /// <summary>
        /// Choosing a result centres the map on it at zoom 16. The move is sent synchronously to
        /// the UI thread because this setter is also called from the search task on a pool thread;
        /// setting null leaves the map where it is.
        /// </summary>
        public GMapMarker SelectedGMapMarker
        {
            get => _SelectedGMapMarker;
            set
            {
                if (Set(ref _SelectedGMapMarker, value))
                {
                    if (MapView != null && _SelectedGMapMarker != null)
                    {
                        Action action = delegate ()
                        {
                            MapView.Position = _SelectedGMapMarker.Position;
                            MapView.Zoom = 16;
                        };
                        RunOnUIThread(action);
                    }
                }
            }
        }

        /// <summary>
        /// Holds only search result pins; every pin added here is also added to Markers, so removal
        /// has to touch both collections, as SearchAddress and the text setter do.
        /// </summary>
        public ObservableCollection<GMapMarker> Placemarkers => _placemarkers;
        private ICommand _OpenSearchTglBtnCommand;
        /// <summary>
        /// The command parameter is the search TextBox, which receives focus when the panel is
        /// open.
        /// </summary>
        public ICommand OpenSearchTglBtnCommand => _OpenSearchTglBtnCommand ?? (_OpenSearchTglBtnCommand = new RelayCommand<TextBox>(OpenSearchTglBtnExecute));

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OpenSearchTglBtnExecute(TextBox e)
        {
            // Focus is posted rather than sent, so it runs later from the UI queue after the
            // current input handling; a null text box is skipped by the null-conditional call.
            LogHelper.MainLog.Debug("开始搜索地址");
            RunOnUIThread(new Action(delegate
            {
                if (IsOpenedSearching)
                {
                    e?.Focus();
                }
            }), true);

        }
            
        /// <summary>
        /// Called from the constructor's posted UI action. Placemarkers is registered so WPF reads
        /// it under a lock on this instance, and the property handler is attached so LocalCulture
        /// changes switch the geocoding language. After these assignments _gdProvider holds
        /// GoogleChinaMap, and that is the provider SearchAddress uses. GMapProvider.Language is
        /// static, so setting simplified Chinese here affects every map in the process.
        /// </summary>
        private void InitSearchAddress()
        {
            BindingOperations.EnableCollectionSynchronization(Placemarkers, this);
            PropertyChanged += ViewModel_PropertyChanged;
            _gdProvider = MapView.MapProvider as GeocodingProvider;
            if (_gdProvider == null)
            {
                _gdProvider = GMapProviders.OpenStreetMap;
            }
            _gdProvider = GMapProviders.GoogleChinaMap;
            GMapProvider.Language = LanguageType.ChineseSimplified;
        }

        /// <summary>
        /// Reverses InitSearchAddress; called from Dispose.
        /// </summary>
        private void DisposeSearchAddress()
        {
            BindingOperations.DisableCollectionSynchronization(Placemarkers);
            PropertyChanged -= ViewModel_PropertyChanged;
        }

        /// <summary>
        /// While IsSearching is true a new string is ignored, so text typed during a running search
        /// is not searched until it changes again. Old pins are removed on the calling thread, then
        /// geocoding runs on a pool thread: GetPoints returns candidate points and each one is
        /// reverse-geocoded. Points with no placemark are skipped without consuming a number, so
        /// with three points where the second fails, the pins are numbered 1 and 2.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SearchAddress(string searchString)
        {
            if (!IsSearching)
            {
                IsSearching = true;
                foreach (var item in Placemarkers)
                {
                    Markers.Remove(item);
                }
                Placemarkers.Clear();
                Task.Run(delegate
                {
                    GeoCoderStatusCode code;
                    List<PointLatLng> pls;
                    // Any status other than success adds no pins, and the selection after the loop
                    // then sets SelectedGMapMarker to null.
                    if (_gdProvider.GetPoints(searchString, out pls) == GeoCoderStatusCode.G_GEO_SUCCESS)
                    {
                        int index = 0;
                        foreach (PointLatLng point in pls)
                        {
                            var place = _gdProvider.GetPlacemark(point, out code);
                            if (place.HasValue)
                            {
                                GMapMarker gMarker = null;
                                // Sent synchronously (false) so the pin is in Placemarkers before
                                // the loop moves on and before the first pin is selected; the
                                // index increment also happens inside this UI-thread action.
                                RunOnUIThread(delegate
                                {
                                    var marker = new MarkOfPlacemark();
                                    // The offset moves the shape left by half its width and up by
                                    // its full height, so the pin's bottom centre sits on the
                                    // point; a 30 by 40 shape gets an offset of (-15, -40).
                                    gMarker = new SearchGMapMarker(point)
                                    {
                                        Address = place.Value.Address,
                                        Shape = marker,
                                        Offset = new Point(-marker.Width / 2, -marker.Height),
                                        Index = ++index
                                    };
                                    Placemarkers.Add(gMarker);
                                    Markers.Add(gMarker);
                                }, false);
                            }
                        }
                    }
                    // Selecting the first pin recentres the map on it; IsSearching is cleared only
                    // after all pins were added, so the next search cannot start while this one is
                    // still adding.
                    SelectedGMapMarker = Placemarkers.FirstOrDefault();
                    IsSearching = false;
                });
            }
        }

        /// <summary>
        /// Only the exact culture name "zh-CN" gives simplified Chinese geocoding results; any
        /// other value, including null or "zh-TW", switches the static GMap language to English.
        /// </summary>
        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(LocalCulture))
            {

                if (LocalCulture == "zh-CN")
                {
                    GMapProvider.Language = LanguageType.ChineseSimplified;
                }
                else
                {
                    GMapProvider.Language = LanguageType.English;
                }
            }
        }

        #endregion

        #region 双指开启3D

        /// <summary>
        /// Number of touches in the current pairing window; reset by the timer tick or once the
        /// second touch of a pair arrives.
        /// </summary>
        int touchCount;
        /// <summary>
        /// Position of the odd-numbered touch, which the following touch is compared against.
        /// </summary>
        Point _firstTouchPoint;
        readonly DispatcherTimer _doubleTouchTimer = new DispatcherTimer();

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void InitDoubleTouchContext()
        {
            // 300 ms is the window for the second touch; if the timer ticks first the count
            // returns to zero and the next touch starts a new pair.
            _doubleTouchTimer.Interval = TimeSpan.FromMilliseconds(300);
            _doubleTouchTimer.Tick += _doubleTouchTimer_Tick;
        }

        private void DisposeDoubleTouchContext()
        {
            _doubleTouchTimer.Stop();
            _doubleTouchTimer.Tick -= _doubleTouchTimer_Tick;
        }

        private void _doubleTouchTimer_Tick(object sender, EventArgs e)
        {
            _doubleTouchTimer.Stop();
            touchCount = 0;
        }

        /// <summary>
        /// A double touch is recognised when the second touch arrives before the timer fires and
        /// lies less than 12 units from the first on both axes, measured in the map's coordinate
        /// space. A first touch at (100, 100) and a second at (108, 95) qualifies; a second at
        /// (115, 100) only ends the pair. Either way the count is back at zero after the second
        /// touch, so a third touch starts a fresh pair.
        /// </summary>
        private void OnMapView_TouchDown(object sender, TouchEventArgs e)
        {
            touchCount++;
            if (touchCount % 2 == 0)
            {
                _doubleTouchTimer.Stop();
                touchCount = 0;
                var p = e.GetTouchPoint(MapView).Position;
                if ((Math.Abs(p.X - _firstTouchPoint.X) < 12) && (Math.Abs(p.Y - _firstTouchPoint.Y) < 12))
                {
                    OnMapView_DoubleTouch(sender, e);
                }
            }
            else
            {
                _doubleTouchTimer.Start();
                _firstTouchPoint = e.GetTouchPoint(MapView).Position;
            }
        }

        /// <summary>
        /// Empty here; derived classes override it to act on the gesture detected in
        /// OnMapView_TouchDown.
        /// </summary>
        protected virtual void OnMapView_DoubleTouch(object sender, TouchEventArgs e) { }

        #endregion

        #region 加载西安地区区域

        /// <summary>
        /// Reads the areas from the ExcelReaderForXiAnProject registered in SimpleIoc, converts
        /// every vertex from WGS84 to GCJ02 and adds one labelled polygon per area to both
        /// XiAnAreas and Markers. Z indices start at 200000 and rise by one per area, so later
        /// areas stack above earlier ones and above markers with lower indices such as waypoints.
        /// The 500 ms pause after each area spreads the additions out: ten areas take about five
        /// seconds. Previous polygons are not cleared, so each call adds another set.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected async Task RedrawXiAnAreaMarkersAsync()
        {
            int zIndex = 200000;
            var mgr = SimpleIoc.Default.GetInstance<ExcelReaderForXiAnProject>();
            foreach (var area in mgr.Areas)
            {
                var listPoints = new List<PointLatLng>();
                foreach (XiAnPoint item in area.Points)
                {
                    double lat = item.Lat;
                    double lng = item.Lng;
                    MyGMapControl.ConverterLatLng(ref lat, ref lng, GpsDataType.WGS84, GpsDataType.GCJ02);
                    listPoints.Add(new PointLatLng(lat, lng));
                }

                var gmapArea = new XiAnGMapPolygon(listPoints, $"编号:{area.AreaID}-名称:{area.Name}")
                {
                    ZIndex = zIndex++
                };
                XiAnAreas.Add(gmapArea);
                Markers.Add(gmapArea);
                await Task.Delay(500);
            }
        }

        #endregion

        #region 绘制禁飞区域
        public ObservableCollection<XiAnGMapPolygon> XiAnAreas => _xiAnAreas;
        readonly ObservableCollection<XiAnGMapPolygon> _xiAnAreas = new ObservableCollection<XiAnGMapPolygon>();
        /// <summary>
        /// Static and shared by every instance; filled by LoadNoflyZones and read by
        /// RedrawNoflyMarkers and the copter check.
        /// </summary>
        protected static readonly List<NoflyZone> AllNoflyZones = new List<NoflyZone>();
        /// <summary>
        /// Per instance: maps each zone to its map marker, or to null until the zone first comes
        /// into the widened view.
        /// </summary>
        protected readonly Dictionary<NoflyZone, GMapMarker> _mapNoflyItems = new Dictionary<NoflyZone, GMapMarker>();
        /// <summary>
        /// Set when loading finishes; until then zoom and position changes skip the no-fly redraw.
        /// </summary>
        protected static bool IsLoadedNoflyZones;
        /// <summary>
        /// Largest radius loaded, treated as metres by ExpendMapViewRect when it widens the visible
        /// area; it only grows, even across reloads.
        /// </summary>
        protected static float MaxNoflyZoneRadius;
        /// <summary>
        /// Source of the running redraw pass; a new pass cancels the previous one through it.
        /// </summary>
        private CancellationTokenSource _cts;

        /// <summary>
        /// Parses Data/Geojson/NoflyZones.geojson under the application base directory on a pool
        /// thread. Each feature needs a "position" string of the form "lat,lng" in invariant
        /// culture, a "radius", an "allow_fly" value where only 1 means allowed, and a "datetime"
        /// string. An unparsable datetime leaves EndTime at DateTime.MinValue, the value TryParse
        /// outputs on failure. A missing file or malformed feature faults the returned task,
        /// leaving the list partly filled and the loaded flag as it was.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Task LoadNoflyZones()
        {
            return Task.Run(() =>
            {
                // Cleared first so a repeated load replaces the zones instead of appending to
                // them.
                AllNoflyZones.Clear();
                var text = JObject.Parse(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "Geojson", "NoflyZones.geojson")));
                string name = text["name"].Value<string>();
                var crs = text["crs"];
                foreach (var item in (text["features"] as JArray))
                {
                    var itemNoflyZone = new NoflyZone();
                    var positions = item["position"].Value<string>().Split(',');
                    itemNoflyZone.Lat = double.Parse(positions[0], CultureInfo.InvariantCulture);
                    itemNoflyZone.Lng = double.Parse(positions[1], CultureInfo.InvariantCulture);
                    itemNoflyZone.Radius = item["radius"].Value<float>();
                    itemNoflyZone.IsAllow = item["allow_fly"].Value<int>() == 1;
                    DateTime.TryParse(item["datetime"].Value<string>(), out var dt);
                    itemNoflyZone.EndTime = dt;
                    AllNoflyZones.Add(itemNoflyZone);
                    if (itemNoflyZone.Radius > MaxNoflyZoneRadius)
                    {
                        MaxNoflyZoneRadius = itemNoflyZone.Radius;
                    }
                }
                IsLoadedNoflyZones = true;
            });
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void InsertTestNoflyAreaIntoMap()
        {
            var points = new List<PointLatLng>();
            foreach (var point in noflyAreaPoint)
            {
                double lat = point.Lat;
                double lng = point.Lng;
                MyGMapControl.ConverterLatLng(ref lat, ref lng, GpsDataType.WGS84, GpsDataType.GCJ02);
                points.Add(new PointLatLng(lat, lng));
            }
            var noflyArea = new NoflyGMapPolygon(points);
            this.Markers.Add(noflyArea);
            //修改防飞区域状态
            var path = (noflyArea.Shape as System.Windows.Shapes.Path);
            if (path != null)
            {
                path.Fill = Brushes.Red;
                path.Stroke = Brushes.White;
                path.Opacity = 0.6;
                path.Effect = null;
            }
        }

        /// <summary>
        /// Does nothing until zones are loaded. Each call cancels the previous pass and, above zoom
        /// 7, starts a new one on a pool thread, so a burst of pan or zoom events leaves only the
        /// latest pass to finish. At zoom 7 or below the old pass is cancelled and no new one
        /// starts, so existing circles keep whatever visibility they had. Zones inside the widened
        /// view get a marker on first sight or are re-shown and refreshed; zones outside have an
        /// existing marker collapsed, never removed.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void RedrawNoflyMarkers()
        {
            if (IsLoadedNoflyZones)
            {
                // Seeds one null entry per zone, so the lookups below find every zone and markers
                // are created lazily as zones come into view.
                if (_mapNoflyItems.Count != AllNoflyZones.Count)
                {
                    foreach (var item in AllNoflyZones)
                    {
                        _mapNoflyItems.Add(item, null);
                    }
                }
                _cts?.Cancel();
                _cts = new CancellationTokenSource();
                // Copied to a local so the task checks its own token, not whatever source _cts
                // holds after a later call.
                var cts = _cts;
                if (MapView.Zoom <= 7) return;
                Task.Run(delegate
                {
                    try
                    {
                        var expendMapViewRect = ExpendMapViewRect();
                        foreach (var item in AllNoflyZones)
                        {
                            // Checked once per zone, so cancellation stops a pass between zones;
                            // zones already handled in that pass keep their new state.
                            if (cts.IsCancellationRequested)
                            {
                                return;
                            }
                            _mapNoflyItems.TryGetValue(item, out var marker);
                            // The test uses the zone's WGS84 centre, matching the WGS84 rectangle
                            // from ExpendMapViewRect; only the drawn marker is converted to GCJ02.
                            if (expendMapViewRect.Contains(item.Lat, item.Lng))
                            {
                                if (marker == null)
                                {
                                    double lat = item.Lat;
                                    double lng = item.Lng;
                                    MyGMapControl.ConverterLatLng(ref lat, ref lng, GpsDataType.WGS84, GpsDataType.GCJ02);
                                    // Sent synchronously so the marker is created, stored and
                                    // refreshed against the map before the loop reaches the next
                                    // zone.
                                    RunOnUIThread(delegate
                                    {
                                        var newMarker = new NoflyGmapMark2(new PointLatLng(lat, lng), item.Radius);
                                        _mapNoflyItems[item] = newMarker;
                                        Markers.Add(newMarker);
                                        newMarker.RefreshShape(MapView);
                                        marker = newMarker;
                                    }, false);
                                }
                                else
                                {
                                    RunOnUIThread(delegate
                                    {
                                        // Only NoflyGmapMark2 markers are re-shown and refreshed;
                                        // any other marker type is left as it is.
                                        var old = marker as NoflyGmapMark2;
                                        if (old != null)
                                        {
                                            (old.Shape as FrameworkElement).Visibility = Visibility.Visible;
                                            old.RefreshShape(MapView);
                                        }
                                    }, false);
                                }
                            }
                            else
                            {
                                // Collapsed rather than removed, so the marker takes no layout
                                // space while out of view and is reused when its zone comes back.
                                if (marker != null)
                                {
                                    RunOnUIThread(delegate
                                    {
                                        (marker.Shape as FrameworkElement).Visibility = Visibility.Collapsed;
                                    }, false);
                                }
                            }
                        }
                    }
                    catch (TaskCanceledException)
                    {

                    }
                });
            }
        }

        /// <summary>
        /// Tests the copter's 2D position, read through a cast to ILocation2D, against the zones in
        /// load order. At the first zone whose centre is closer than its radius, it shows a Yes/No
        /// warning and returns true for Yes and false for No; later zones are not checked. It
        /// returns null when no zone contains the copter, including when no zones are loaded.
        /// IsAllow and EndTime are not consulted. A copter that does not implement ILocation2D
        /// throws InvalidCastException.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected bool? CheckIfInNoflyZoneAndShowAlertIfNecessary(ICopter copter)
        {
            foreach (var item in AllNoflyZones)
            {
                if (GeographyUtils.CalcDistance2D(((ILocation2D)copter).Latitude, ((ILocation2D)copter).Longitude, item.Lat, item.Lng) < item.Radius)
                {
                    return PrireRaMessageBox.Show(App.LangMgr.GetResource("NeedRecalcRouteBecauseOfNoflyMsg"),
                        string.Empty, PrireraMessageBoxButton.YesNo, PrireraMessageBoxImage.Warning) == MessageBoxResult.Yes;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the visible map area in WGS84, grown on every side by the largest zone radius,
        /// so a circle whose centre lies just outside the view but whose edge reaches into it is
        /// still drawn. The radius becomes degrees at about 111000 metres per degree: a 5000 m
        /// maximum gives about 0.045 degrees. Only the top-left corner is converted from GCJ02;
        /// width and height are reused unchanged.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private RectLatLng ExpendMapViewRect()
        {
            var lat = MapView.ViewArea.Lat;
            var lng = MapView.ViewArea.Lng;
            MyGMapControl.ConverterLatLng(ref lat, ref lng, GpsDataType.GCJ02, GpsDataType.WGS84);
            var r = new RectLatLng(lat, lng, MapView.ViewArea.WidthLng, MapView.ViewArea.HeightLat);
            var expendLatLngLength = MaxNoflyZoneRadius / 111000d;
            r.Inflate(new SizeLatLng(expendLatLngLength, expendLatLngLength));
            return r;
        }
        #endregion

        #region 主动保存途径点文件

        private string _SaveTextTip;
        private bool _IsShowSaveTip;
        private ICommand _SaveCommand;
        private ICommand _CancelCommand;
        private ICommand _GiveUpCommand;

        public string SaveTextTip
        {
            get => _SaveTextTip;
            set => Set(ref _SaveTextTip, value);
        }

        public bool IsShowSaveTip
        {
            get => _IsShowSaveTip;
            set => Set(ref _IsShowSaveTip, value);
        }

        /// <summary>
        /// The async lambda runs as async void, so an exception from SaveExecute is raised on the
        /// UI context instead of being returned to the command.
        /// </summary>
        public ICommand SaveCommand => _SaveCommand ?? (_SaveCommand = new RelayCommand(async delegate
            {
                await SaveExecute();
            }));

        public ICommand CancelCommand => _CancelCommand ?? (_CancelCommand = new RelayCommand(delegate
            {
                CancelExecute();
            }));

        public ICommand GiveUpCommand => _GiveUpCommand ?? (_GiveUpCommand = new RelayCommand(delegate
            {
                GiveUpExecute();
            }));

        /// <summary>
        /// The save, cancel and give-up commands call these hooks; the first two are empty here and
        /// derived classes override them. Only GiveUpExecute has a default effect, hiding the save
        /// prompt.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected virtual async Task SaveExecute()
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected virtual void CancelExecute()
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected virtual void GiveUpExecute()
        {
            IsShowSaveTip = false;
        }

        #endregion

        #region 地图属性,包括ICommand

        /// <summary>
        /// Created once in the constructor and used by every feature in this class; it is never
        /// replaced.
        /// </summary>
        private readonly MyGMapControl _mapView;
        public MyGMapControl MapView => _mapView;
        /// <summary>
        /// Null and the already-selected provider are ignored. If the control throws
        /// ArgumentNullException or ObjectDisposedException while switching, the exception is
        /// swallowed and no change notification is raised.
        /// </summary>
        public GMapProvider SelectedProvider
        {
            get { return MapView.MapProvider; }
            set
            {
                if (MapView.MapProvider != value && value != null)
                {
                    try
                    {
                        MapView.MapProvider = value;
                        RaisePropertyChanged("SelectedProvider");
                    }
                    catch (ArgumentNullException)
                    {
                    }
                    catch (ObjectDisposedException)
                    {
                    }
                }
            }
        }

        public List<GMapProvider> Providers { get; set; } = new List<GMapProvider>();
        /// <summary>
        /// Assigned in the constructor to the control's own marker collection, so adding here draws
        /// on the map.
        /// </summary>
        public ObservableCollection<GMapMarker> Markers { get; protected set; }

        private double _TotalStretch;
        public double TotalStretch
        {
            get => _TotalStretch;
            set => Set(ref _TotalStretch, value);
        }

        private WayLine _SelectedWayLine;
        public virtual WayLine SelectedWayLine
        {
            get => _SelectedWayLine;
            set => Set(nameof(SelectedWayLine), ref _SelectedWayLine, value);
        }

        /// <summary>
        /// True selects the plain map and false the hybrid map, both through SelectedProvider,
        /// which is the property bound views observe.
        /// </summary>
        private bool _IsShow2DMap;
        public bool IsShow2DMap
        {
            get => _IsShow2DMap;
            set
            {
                if (Set(nameof(IsShow2DMap), ref _IsShow2DMap, value))
                {
                    if (_IsShow2DMap)
                    {
                        SelectedProvider = GMapProviders.GoogleChinaMap;
                    }
                    else
                    {
                        SelectedProvider = GMapProviders.GoogleChinaHybridMap;
                    }
                }
            }
        }

        private string _LocalCulture;
        /// <summary>
        /// Set from LocalCultureChangedMvvmMsg; its change notification drives the GMap language
        /// switch in ViewModel_PropertyChanged.
        /// </summary>
        public string LocalCulture
        {
            get => _LocalCulture;
            set => Set(nameof(LocalCulture), ref _LocalCulture, value);
        }

        private SpeedUnitType _SpeedUnitType;
        public SpeedUnitType SpeedUnitType
        {
            get => _SpeedUnitType;
            set => Set(ref _SpeedUnitType, value);
        }

        private LatlngFormatType _LatlngFormatType;
        public LatlngFormatType LatlngFormatType
        {
            get => _LatlngFormatType;
            set => Set(ref _LatlngFormatType, value);
        }

        private bool _IsLocationFailedPopupOpen;
        public bool IsLocationFailedPopupOpen
        {
            get => _IsLocationFailedPopupOpen;
            set => Set(ref _IsLocationFailedPopupOpen, value);
        }

        /// <summary>
        /// Builds a route of thickness 2 drawn with LINE_BRUSH, which is null when the "LineBrush"
        /// resource is missing or is not a SolidColorBrush.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected AirlineGMapRoute CreateRoute(WayLine wayline)
        {
            var route = new AirlineGMapRoute(2, LINE_BRUSH, 1, wayline);
            return route;
        }

        protected const int LINE_STROKE_THICKNESS = 2;
        /// <summary>
        /// Four WGS84 corners of the fixed polygon drawn by InsertTestNoflyAreaIntoMap.
        /// </summary>
        protected readonly List<PointLatLng> noflyAreaPoint = new List<PointLatLng>()
                                                        {
                                                            new PointLatLng(23.1497542205679, 113.409571945667),
                                                            new PointLatLng(23.1497492880903, 113.409899175167),
                                                            new PointLatLng(23.1493842842425, 113.409904539585),
                                                            new PointLatLng(23.1493842842425, 113.409571945667),
                                                        };
        protected Brush LINE_BRUSH;
        /// <summary>
        /// Ground station marker at the operator's position; hidden and not hit-testable until a
        /// location fix arrives.
        /// </summary>
        protected GMapMarker _gcsMarker;
        protected GMapMarker _targetMarker;
        protected readonly dynamic _geolocator;
        /// <summary>
        /// Context captured at construction; RunOnUIThread posts or sends to it, so this view-model
        /// must be built on the UI thread. On a thread without a context, Current is null and every
        /// RunOnUIThread call would throw.
        /// </summary>
        private readonly SynchronizationContext _uiContext;

        /// <summary>
        /// True for Windows 10 build 15063 or later. Environment.OSVersion reports the real version
        /// only when the application manifest declares Windows 10 support, otherwise it can report
        /// an older one.
        /// </summary>
        bool CheckIfWin10Verion()
        {
            var opsVersion = Environment.OSVersion.Version;
            return opsVersion.Major >= 10 && opsVersion.Build >= 15063;
        }

        /// <summary>
        /// Order matters here: the UI context and the original GMap language are captured before
        /// InitSearchAddress changes the language, Markers is assigned before InitAllNeededMarkers
        /// adds to it, and InitRefetchMap reads the zoom of 16 set just before. Provider selection,
        /// MapViewLoaded and search setup are posted to the UI queue, so they run after this
        /// constructor and the derived constructor body have returned.
        /// </summary>
        public MapAndCopterRefViewModelBase2()
        {
            _uiContext = SynchronizationContext.Current;
            _srcLanguage = GMapProvider.Language;
            _mapView = new MyGMapControl();
            // ServerAndCache fetches tiles from the network and stores them;
            // InternetChecker_ConnectionStateChanged switches to CacheOnly while offline.
            MapView.Manager.Mode = AccessMode.ServerAndCache;
            MapView.MouseClick += OnMapView_MouseClick;
            MapView.PreviewMouseMove += OnMapView_MouseMove;
            MapView.MouseDoubleClick += OnMapView_MouseDoubleClick;
            MapView.PreviewKeyDown += OnMapView_PreviewKeyDown;
            MapView.OnMapZoomChanged += OnMapView_OnMapZoomChanged;
            MapView.TouchDown += OnMapView_TouchDown;
            MapView.OnPositionChanged += OnMapView_OnPositionChanged;
            Markers = MapView.Markers;
            // WPF then reads Markers under a lock on this instance, so bound views can follow
            // changes made from background threads.
            BindingOperations.EnableCollectionSynchronization(Markers, this);
            MapView.ShowCenter = false;
            // Left-button dragging pans the map; a map click moves panning to the middle button
            // and the move or double-click handlers move it back.
            MapView.DragButton = MouseButton.Left;
            MapView.IgnoreMarkerOnMouseWheel = true;
            MapView.Zoom = 16;
            InitRefetchMap();
            InitAllNeededMarkers();
            InitDoubleTouchContext();
            Providers.Add(GMapProviders.GoogleChinaHybridMap);
            Providers.Add(GMapProviders.GoogleChinaMap);
            LINE_BRUSH = Application.Current.TryFindResource("LineBrush") as SolidColorBrush;
            RunOnUIThread(delegate
            {
                SelectedProvider = Providers.FirstOrDefault();
                MapViewLoaded();
                InitSearchAddress();
                SystemEnvir.InternetChecker.ConnectionStateChanged += InternetChecker_ConnectionStateChanged;
            }, true);
            if (CheckIfWin10Verion())
            {
                // UWP's Windows.Devices.Geolocation.Geolocator can't be had on net48: no locator, locating the operator reports failure
            }
            MessengerInstance.Register<MainWindowClosingMvvmMsg>(this, OnMainWindowClosing);
            MessengerInstance.Register<ChangedSpeedUnitMvvmMsg>(this, OnChangedSpeedUnit);
            MessengerInstance.Register<ChangedLatlngFormatMvvmMsg>(this, OnChangedLatlngFormat);
            MessengerInstance.Register<LocalCultureChangedMvvmMsg>(this, OnLocalCultureChanged);
            MessengerInstance.Register<MainWindowKeyDownMvvmMsg>(this, OnMainWindowKeyDown);
        }

        public override void Dispose()
        {
            // The base is disposed first, then map handlers and the internet checker are detached,
            // any tile caching is stopped, every marker is cleared and all messenger registrations
            // for this instance are removed.
            base.Dispose();
            MapView.MouseClick -= OnMapView_MouseClick;
            MapView.PreviewMouseMove -= OnMapView_MouseMove;
            MapView.MouseDoubleClick -= OnMapView_MouseDoubleClick;
            MapView.PreviewKeyDown -= OnMapView_PreviewKeyDown;
            MapView.OnMapZoomChanged -= OnMapView_OnMapZoomChanged;
            MapView.TouchDown -= OnMapView_TouchDown;
            DisposeRefetchMap();
            BindingOperations.DisableCollectionSynchronization(Markers);
            ReleaseAllMarkers();
            DisposeDoubleTouchContext();
            DisposeSearchAddress();
            SystemEnvir.InternetChecker.ConnectionStateChanged -= InternetChecker_ConnectionStateChanged;
            MessengerInstance.Unregister(this);
        }

        /// <summary>
        /// Creates the target and ground station markers at PointLatLng.Empty, both hidden; the
        /// station shape also ignores hit testing so it cannot be clicked. Overrides that keep
        /// these markers must call the base, since LocatePeopleExecute dereferences _gcsMarker.
        /// </summary>
        protected virtual void InitAllNeededMarkers()
        {
            _targetMarker = MarkUpdateHelper.CreateGmapMarker(PointLatLng.Empty, MarkerType.UserDefine, new MarkOfTarget() { Visibility = Visibility.Hidden });
            Markers.Add(_targetMarker);
            _gcsMarker = MarkUpdateHelper.CreateGmapMarker(PointLatLng.Empty, MarkerType.GroundControlStation, null);
            Markers.Add(_gcsMarker);
            _gcsMarker.Shape.Visibility = Visibility.Hidden;
            _gcsMarker.Shape.IsHitTestVisible = false;
        }

        /// <summary>
        /// Clears the whole map collection, including search, area and no-fly markers, while
        /// Placemarkers, XiAnAreas and _mapNoflyItems keep their references.
        /// </summary>
        protected virtual void ReleaseAllMarkers()
        {
            Markers.Clear();
        }

        /// <summary>
        /// Runs on the UI thread from the constructor's posted action and registers XiAnAreas for
        /// cross-thread reads; overrides should call the base to keep that.
        /// </summary>
        protected virtual void MapViewLoaded()
        {
            BindingOperations.EnableCollectionSynchronization(XiAnAreas, this);
        }

        /// <summary>
        /// True posts the action and returns at once; false sends it and blocks until it has run.
        /// Sending from the UI thread runs the action inline, while sending from a pool thread
        /// waits for the UI, so a UI thread that blocks on such a task deadlocks.
        /// </summary>
        protected void RunOnUIThread(Action action, bool isAsyncInvoke = false)
        {
            if (isAsyncInvoke)
            {
                _uiContext.Post(state => action(), null);
                return;
            }
            _uiContext.Send(state => action(), null);
        }

        /// <summary>
        /// Takes a map point in GCJ02, stores it in a new GoTo mission in WGS84 with the given
        /// altitude, 50 by default, and passes the original point on, so the marker lands exactly
        /// on the clicked point rather than on a round-tripped coordinate.
        /// </summary>
        protected virtual WpGMapMarker CreateMarker(PointLatLng position, float alt = 50f, FrameworkElement markA = null)
        {
            double lat = position.Lat;
            double lng = position.Lng;
            MyGMapControl.ConverterLatLng(ref lat, ref lng, GpsDataType.GCJ02, GpsDataType.WGS84);
            var mission = new MissionEx()
            {
                Altitude = alt,
                Latitude = lat,
                Longitude = lng,
                ActionType = FlightActionType.GoTo
            };
            return CreateMarker(mission, position, markA);
        }

        /// <summary>
        /// With no position, the mission's WGS84 coordinates are converted to GCJ02 for placement.
        /// A MissionEx is used as is and keeps its ActionType; any other Mission is copied into a
        /// new MissionEx whose ActionType is derived from the command, so later edits change the
        /// copy, not the caller's mission. Marker, shape and mission end up referring to one
        /// another through Tag, DataContext and MissionEx.GMapMarker.
        /// </summary>
        protected WpGMapMarker CreateMarker(Mission mission, PointLatLng? position = null, FrameworkElement markA = null)
        {
            WpGMapMarker marker;
            if (!position.HasValue)
            {
                double lat = mission.Latitude;
                double lng = mission.Longitude;
                MyGMapControl.ConverterLatLng(ref lat, ref lng, GpsDataType.WGS84, GpsDataType.GCJ02);
                marker = new WpGMapMarker(new PointLatLng(lat, lng));
            }
            else
            {
                marker = new WpGMapMarker(position.Value);
            }
            if (mission is MissionEx)
            {
                marker.MissionEx = mission as MissionEx;
            }
            else
            {
                marker.MissionEx = new MissionEx()
                {
                    Latitude = mission.Latitude,
                    Longitude = mission.Longitude,
                    Altitude = mission.Altitude,
                    Command = mission.Command,
                    Param1 = mission.Param1,
                    Param2 = mission.Param2,
                    Param3 = mission.Param3,
                    Param4 = mission.Param4,
                    Sequence = mission.Sequence
                };
                // Both loiter commands map to Wait, and any command not listed falls back to GoTo.
                switch (mission.Command)
                {
                    case FlightCommand.Land:
                        marker.MissionEx.ActionType = FlightActionType.Land;
                        break;
                    case FlightCommand.ReturnToLaunch:
                        marker.MissionEx.ActionType = FlightActionType.Return;
                        break;
                    case FlightCommand.Takeoff:
                        marker.MissionEx.ActionType = FlightActionType.TakeOff;
                        break;
                    case FlightCommand.Waypoint:
                        marker.MissionEx.ActionType = FlightActionType.GoTo;
                        break;
                    case FlightCommand.LoiterTurns:
                        marker.MissionEx.ActionType = FlightActionType.Wait;
                        break;
                    case FlightCommand.LoiterTime:
                        marker.MissionEx.ActionType = FlightActionType.Wait;
                        break;
                    case (FlightCommand)82: // MAV_CMD_NAV_SPLINE_WAYPOINT, not in 009's FlightCommand
                        marker.MissionEx.ActionType = FlightActionType.GoTo;
                        break;
                    default:
                        marker.MissionEx.ActionType = FlightActionType.GoTo;
                        break;
                }
            }
            // ZIndex 1 keeps waypoints below the area polygons, whose indices start at 200000.
            marker.ZIndex = 1;
            if (markA == null)
            {
                markA = new MarkOfWayPoint3()
                {
                    Tag = marker,
                    DataContext = marker.MissionEx
                };
            }
            else
            {
                markA.Tag = marker;
                markA.DataContext = marker.MissionEx;
            }
            // Anchors the shape's bottom centre on the point as for search pins; a caller-supplied
            // shape needs Width and Height set, since an unset FrameworkElement width is NaN and
            // gives a NaN offset.
            marker.Offset = new Point(-markA.Width / 2, -markA.Height);
            marker.Shape = markA;
            marker.MissionEx.GMapMarker = marker;
            return marker;
        }

        /// <summary>
        /// Base versions only add to or remove from the map; the wayline, index and stretch
        /// arguments are for overrides.
        /// </summary>
        protected virtual void AddMarker(WayLine wayline, WpGMapMarker marker, bool bUpdateStretch = true)
        {
            Markers.Add(marker);
        }

        protected virtual void DeleteMarker(WayLine wayline, WpGMapMarker marker, int indexSrc, bool isMakerExisted = true, bool bUpdateStretch = true)
        {
            Markers.Remove(marker);
        }

        /// <summary>
        /// Writes the marker's map position, converted from GCJ02 to WGS84, back into its mission,
        /// keeping the mission in step after the marker's position changes.
        /// </summary>
        protected void RefreshMissionLatLng(WpGMapMarker marker)
        {
            double lat = marker.Position.Lat;
            double lng = marker.Position.Lng;
            MyGMapControl.ConverterLatLng(ref lat, ref lng, GpsDataType.GCJ02, GpsDataType.WGS84);
            marker.MissionEx.Latitude = lat;
            marker.MissionEx.Longitude = lng;
        }

        /// <summary>
        /// Expects "lat,lng,zoom" in invariant culture, so "30.5,114.3,12" sets zoom 12 and centres
        /// on 30.5, 114.3. Returns false when the key is missing, the value has other than three
        /// parts or a number fails to parse. Zoom is set before the position, so a bad latitude
        /// after a good zoom leaves the zoom changed while still returning false.
        /// </summary>
        protected bool ReadDefaultMapPositionFromConfig(string key)
        {
            string value = ConfigHelper.ReadKeyValue(key, null);
            if (value != null)
            {
                try
                {
                    var parts = value.Split(',');
                    if (parts.Length == 3)
                    {
                        MapView.Zoom = double.Parse(parts[2], CultureInfo.InvariantCulture);
                        MapView.Position = new PointLatLng(double.Parse(parts[0], CultureInfo.InvariantCulture), double.Parse(parts[1], CultureInfo.InvariantCulture));
                        return true;
                    }
                }
                catch (Exception)
                {
                }
            }
            return false;
        }

        /// <summary>
        /// Writes the same three-part format into the executable's appSettings, updating the key or
        /// adding it when absent, then saves the config file; saving needs write access to that
        /// file.
        /// </summary>
        protected void WriteDefaultMapPositionToConfig(string key)
        {
            string value = string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", MapView.Position.Lat, MapView.Position.Lng, MapView.Zoom);
            var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            var setting = config.AppSettings.Settings[key];
            if (setting != null)
            {
                setting.Value = value;
            }
            else
            {
                config.AppSettings.Settings.Add(key, value);
            }
            config.Save();
            ConfigurationManager.RefreshSection(key);
        }

        /// <summary>
        /// A double click restores left-button panning.
        /// </summary>
        protected virtual void OnMapView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            MapView.DragButton = MouseButton.Left;
        }

        /// <summary>
        /// After a map click, panning moves to the middle button; it returns to the left button on
        /// a double click or as soon as the mouse moves with the left button held.
        /// </summary>
        protected virtual void OnMapView_MouseClick(object sender, MapClickEventArgs e)
        {
            MapView.DragButton = MouseButton.Middle;
        }

        private void OnMapView_MouseMove(object sender, MouseEventArgs e)
        {
            if (Mouse.LeftButton == MouseButtonState.Pressed && MapView.DragButton != MouseButton.Left)
            {
                MapView.DragButton = MouseButton.Left;
            }
        }

        protected virtual void OnMapView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// Redraws the no-fly circles for the new view and mirrors the zoom into Zoom, truncated,
        /// so 12.7 becomes 12.
        /// </summary>
        protected virtual void OnMapView_OnMapZoomChanged()
        {
            if (IsLoadedNoflyZones)
            {
                RedrawNoflyMarkers();
            }
            Zoom = (int)MapView.Zoom;
        }

        /// <summary>
        /// Panning also redraws, since zones can enter or leave the widened view without a zoom
        /// change.
        /// </summary>
        private void OnMapView_OnPositionChanged(PointLatLng point)
        {
            if (IsLoadedNoflyZones)
            {
                RedrawNoflyMarkers();
            }
        }

        protected virtual void OnMainWindowClosing(MainWindowClosingMvvmMsg e)
        {
        }

        protected virtual void OnChangedSpeedUnit(ChangedSpeedUnitMvvmMsg e)
        {
            SpeedUnitType = e.Type;
        }

        private void OnChangedLatlngFormat(ChangedLatlngFormatMvvmMsg e)
        {
            LatlngFormatType = e.Type;
        }

        /// <summary>
        /// Setting LocalCulture also switches the GMap language through ViewModel_PropertyChanged.
        /// </summary>
        protected virtual void OnLocalCultureChanged(LocalCultureChangedMvvmMsg e)
        {
            LocalCulture = e.CultrueName;
        }

        protected virtual void OnMainWindowKeyDown(MainWindowKeyDownMvvmMsg obj)
        {
        }

        /// <summary>
        /// Offline, tiles come only from the cache; when the connection returns, server access
        /// resumes. The mode is assigned only when it differs.
        /// </summary>
        private void InternetChecker_ConnectionStateChanged(bool isInternetConnected)
        {
            if (isInternetConnected)
            {
                if (MapView.Manager.Mode != AccessMode.ServerAndCache)
                {
                    MapView.Manager.Mode = AccessMode.ServerAndCache;
                }
            }
            else if (MapView.Manager.Mode != AccessMode.CacheOnly)
            {
                MapView.Manager.Mode = AccessMode.CacheOnly;
            }
        }

        #endregion

        #region 刷新页面
        private ICommand _ZoomInCommand;
        private ICommand _ZoomOutCommand;
        private ICommand _LocatePeopleCommand;

        /// <summary>
        /// Integer mirror of the map zoom for binding; writing Zoom does not move the map.
        /// </summary>
        private int _Zoom = 16;
        public int Zoom
        {
            get => _Zoom;
            set => Set(nameof(Zoom), ref _Zoom, value);
        }

        private WinRefetchMap _win;
        public ICommand ZoomInCommand => _ZoomInCommand ?? (_ZoomInCommand = new RelayCommand(ZoomInExecute));

        public ICommand ZoomOutCommand => _ZoomOutCommand ?? (_ZoomOutCommand = new RelayCommand(ZoomOutExecute));

        public ICommand LocatePeopleCommand => _LocatePeopleCommand ?? (_LocatePeopleCommand = new RelayCommand(LocatePeopleExecute));

        /// <summary>
        /// Zoom buttons change the control's zoom by one level; OnMapView_OnMapZoomChanged then
        /// updates Zoom and the no-fly circles.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ZoomInExecute()
        {
            LogHelper.MainLog.Debug("即将放大1级");
            MapView.Zoom += 1;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ZoomOutExecute()
        {
            LogHelper.MainLog.Debug("即将缩小1级");
            MapView.Zoom -= 1;
        }

        /// <summary>
        /// With a locator, a fix is converted from WGS84 to GCJ02, centres the map and places and
        /// shows the ground station marker there. Only an exception leads to the failure path,
        /// which hides the marker, clears its position and shows the failure popup for three
        /// seconds. The method is async void, so it returns to the command at the first await.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        async void LocatePeopleExecute()
        {
            LogHelper.MainLog.Debug("即将定位人的坐标");
            bool isGcj02 = false;
            try
            {
                if (_geolocator != null)
                {
                    var geoposition = await _geolocator.GetGeopositionAsync();
                    if (geoposition != null)
                    {
                        double lat = geoposition.Coordinate.Point.Position.Latitude;
                        double lng = geoposition.Coordinate.Point.Position.Longitude;
                        MyGMapControl.ConverterLatLng(ref lat, ref lng, GpsDataType.WGS84, GpsDataType.GCJ02);
                        MapView.Position = new PointLatLng(lat, lng);
                        _gcsMarker.Position = new PointLatLng(lat, lng);
                        _gcsMarker.Shape.Visibility = Visibility.Visible;
                        IsLocationFailedPopupOpen = false;
                        isGcj02 = true;
                    }
                }
            }
            catch (Exception)
            {
                LogHelper.MainLog.Debug("定位结束");
                if (!isGcj02)
                {
                    _gcsMarker.Position = PointLatLng.Empty;
                    _gcsMarker.Shape.Visibility = Visibility.Hidden;
                    IsLocationFailedPopupOpen = true;
                    await Task.Delay(3000);
                    IsLocationFailedPopupOpen = false;
                }
            }
        }

        #endregion

        #region 加载离线地图

        /// <summary>
        /// GMap language captured at construction, before InitSearchAddress sets simplified
        /// Chinese; the import thread switches to it for the duration of an import.
        /// </summary>
        private readonly LanguageType _srcLanguage;
        private MapCachingProgressViewModel _mapCachingProgressViewModel;
        public MapCachingProgressViewModel MapCachingProgressViewModel
        {
            get => _mapCachingProgressViewModel;
            protected set => _mapCachingProgressViewModel = value;
        }

        private ICommand _PrefetchMap;
        private ICommand _StartPrefetching;
        private ICommand _StopPrefetching;
        private ICommand _ClosedWinPrefetching;
        private ICommand _PrefetchBtnMouseEnterCommand;
        private ICommand _PrefetchBtnMouseLeaveCommand;
        private ICommand _ImportCacheMapCommand;
        /// <summary>
        /// Time recorded by the throttle in OnTileCacheStart.
        /// </summary>
        private DateTime _dtCached;

        /// <summary>
        /// Takes the shared MapCachingProgressViewModel from SimpleIoc and subscribes to the
        /// process-wide GMaps caching events; since GMaps.Instance is a singleton,
        /// DisposeRefetchMap must run to release this instance from them.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void InitRefetchMap()
        {
            MapCachingProgressViewModel = SimpleIoc.Default.GetInstance<MapCachingProgressViewModel>();
            _Zoom = (int)MapView.Zoom;
            GMaps.Instance.OnTileCacheComplete += OnTileCacheComplete;
            GMaps.Instance.OnTileCacheStart += OnTileCacheStart;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void DisposeRefetchMap()
        {
            GMaps.Instance.OnTileCacheComplete -= OnTileCacheComplete;
            GMaps.Instance.OnTileCacheStart -= OnTileCacheStart;
            Stop();
        }

        /// <summary>
        /// Runs only when no caching job is active. It turns off the memory cache and idle reads,
        /// boosts the cache engine and empties memory, then hands the map and its zoom, truncated
        /// to whole levels, to the progress view-model, which works from the map whose SelectedArea
        /// the caller sets just before.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Start(RectLatLng area)
        {
            if (MapCachingProgressViewModel.Stopped)
            {
                GMaps.Instance.UseMemoryCache = false;
                GMaps.Instance.CacheOnIdleRead = false;
                GMaps.Instance.BoostCacheEngine = true;
                GMaps.Instance.MemoryCache.Clear();
                MapCachingProgressViewModel.Start(MapView, (int)MapView.Zoom);
            }
        }

        /// <summary>
        /// Stops the progress view-model, cancels pending tile caching and restores the cache
        /// settings Start changed; called from StopPrefetching, ClosedWinPrefetching and
        /// DisposeRefetchMap, including when no job is running.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Stop()
        {
            MapCachingProgressViewModel.Stop();
            GMaps.Instance.CancelTileCaching();
            GMaps.Instance.UseMemoryCache = true;
            GMaps.Instance.CacheOnIdleRead = true;
            GMaps.Instance.BoostCacheEngine = false;
        }

        /// <summary>
        /// 开始缓存瓦片图
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnTileCacheStart()
        {
            // When the stored time minus now is under 200 ms, it records now and blocks the
            // caching thread for 200 ms, slowing how fast tile caching proceeds.
            if ((_dtCached - DateTime.Now).TotalMilliseconds < 200)
            {
                _dtCached = DateTime.Now;
                Thread.Sleep(200);
            }
        }

        private void OnTileCacheComplete()
        {
        }

        /// <summary>
        /// Shows the prefetch dialog with the visible area marked as SelectedArea, and clears the
        /// mark once the dialog closes.
        /// </summary>
        public ICommand PrefetchMap => _PrefetchMap ?? (_PrefetchMap = new RelayCommand(delegate
                                                            {
                                                                LogHelper.MainLog.Debug("离线地图缓存");
                                                                // The two view corners are converted and ordered so
                                                                // the rectangle's top is the larger latitude and its
                                                                // left the smaller longitude; corners (34.3, 108.8)
                                                                // and (34.2, 109.0) give top 34.3, left 108.8, width
                                                                // 0.2 and height 0.1.
                                                                var pt1 = new Point(0, 0);
                                                                var pt2 = new Point(MapView.ActualWidth, MapView.ActualHeight);
                                                                var lat_lng1 = MapView.FromLocalToLatLng((int)pt1.X, (int)pt1.Y);
                                                                var lat_lng2 = MapView.FromLocalToLatLng((int)pt2.X, (int)pt2.Y);
                                                                double lng1 = Math.Min(lat_lng1.Lng, lat_lng2.Lng);
                                                                double lat1 = Math.Max(lat_lng1.Lat, lat_lng2.Lat);
                                                                double lng2 = Math.Max(lat_lng1.Lng, lat_lng2.Lng);
                                                                double lat2 = Math.Min(lat_lng1.Lat, lat_lng2.Lat);
                                                                MapView.SelectedArea = new RectLatLng(lat1, lng1, lng2 - lng1, lat1 - lat2);
                                                                MapCachingProgressViewModel.Tip = "离线地图库";
                                                                MapCachingProgressViewModel.ProgressValue = 0;
                                                                // _win is held only while the dialog is open, so
                                                                // StopPrefetching can close it; ShowDialog blocks
                                                                // here until then.
                                                                _win = new WinRefetchMap
                                                                {
                                                                    Owner = Window.GetWindow(MapView),
                                                                    ResizeMode = ResizeMode.NoResize,
                                                                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                                                    DataContext = this
                                                                };
                                                                _win.ShowDialog();
                                                                _win.DataContext = null;
                                                                _win = null;
                                                                MapView.SelectedArea = RectLatLng.Empty;
                                                            }));

        /// <summary>
        /// Recomputes the rectangle from the current view in the same way as PrefetchMap, then
        /// starts caching unless a job is already running.
        /// </summary>
        public ICommand StartPrefetching => _StartPrefetching ?? (_StartPrefetching = new RelayCommand(delegate
                                                                 {
                                                                     LogHelper.MainLog.Debug("开始预取瓦片图");
                                                                     var pt1 = new Point(0, 0);
                                                                     var pt2 = new Point(MapView.ActualWidth, MapView.ActualHeight);
                                                                     var lat_lng1 = MapView.FromLocalToLatLng((int)pt1.X, (int)pt1.Y);
                                                                     var lat_lng2 = MapView.FromLocalToLatLng((int)pt2.X, (int)pt2.Y);
                                                                     double lng1 = Math.Min(lat_lng1.Lng, lat_lng2.Lng);
                                                                     double lat1 = Math.Max(lat_lng1.Lat, lat_lng2.Lat);
                                                                     double lng2 = Math.Max(lat_lng1.Lng, lat_lng2.Lng);
                                                                     double lat2 = Math.Min(lat_lng1.Lat, lat_lng2.Lat);
                                                                     MapView.SelectedArea = new RectLatLng(lat1, lng1, lng2 - lng1, lat1 - lat2);
                                                                     Start(MapView.SelectedArea);
                                                                 }));

        /// <summary>
        /// Stops caching, clears the marked area and closes the dialog if it is open, which lets
        /// PrefetchMap's ShowDialog return.
        /// </summary>
        public ICommand StopPrefetching => _StopPrefetching ?? (_StopPrefetching = new RelayCommand(delegate
                                                              {
                                                                  LogHelper.MainLog.Debug("结束瓦片预取");
                                                                  Stop();
                                                                  MapView.SelectedArea = RectLatLng.Empty;
                                                                  _win?.Close();
                                                              }));

        /// <summary>
        /// When the dialog closes, only an active job is stopped.
        /// </summary>
        public ICommand ClosedWinPrefetching => _ClosedWinPrefetching ?? (_ClosedWinPrefetching = new RelayCommand(delegate
        {
            if (!MapCachingProgressViewModel.Stopped)
            {
                Stop();
            }
        }));

        public ICommand PrefetchBtnMouseEnterCommand => _PrefetchBtnMouseEnterCommand ?? (_PrefetchBtnMouseEnterCommand = new RelayCommand(delegate
                                                            {
                                                                MapCachingProgressViewModel.ShowDownMapTip = true;
                                                            }));

        public ICommand PrefetchBtnMouseLeaveCommand => _PrefetchBtnMouseLeaveCommand ?? (_PrefetchBtnMouseLeaveCommand = new RelayCommand(delegate
                                                            {
                                                                MapCachingProgressViewModel.ShowDownMapTip = false;
                                                            }));

        /// <summary>
        /// Imports a .gmdb tile database on a background thread while a modal progress window
        /// blocks the UI. The thread runs the import under the language captured at construction,
        /// restores the previous language, then sets DialogResult to the import result, which
        /// closes the window. If the window closes without a true result, from failure or from the
        /// user closing it, the thread is aborted; success shows a message.
        /// </summary>
        public ICommand ImportCacheMapCommand => _ImportCacheMapCommand ?? (_ImportCacheMapCommand = new RelayCommand<UIElement>(delegate (UIElement e)
        {
            LogHelper.MainLog.Debug("导入离线地图库");
            var dlg = new System.Windows.Forms.OpenFileDialog();
            dlg.Filter = "gmdb files (*.gmdb)|*.gmdb";
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                var win = new WinImportingMap()
                {
                    Owner = Window.GetWindow(e),
                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                };
                var fileName = dlg.FileName;
                var thread = new Thread(() =>
                {
                    try
                    {
                        // GMapProvider.Language is static, so this temporary change is visible to
                        // every map while the import runs.
                        var oldLan = GMapProvider.Language;
                        GMapProvider.Language = _srcLanguage;
                        var ok = false;
                        try
                        {
                            ok = GMaps.Instance.ImportFromGMDB(fileName);
                        }
                        catch (Exception ex) when (!(ex is ThreadAbortException))
                        {
                            LogHelper.MainLog.Debug(ex.Message);
                        }
                        GMapProvider.Language = oldLan;
                        // Invoke blocks the thread until the window's dispatcher has run this;
                        // setting DialogResult on a window shown with ShowDialog closes it and
                        // makes ShowDialog return that value.
                        win.Dispatcher.Invoke(() =>
                        {
                            win.DialogResult = ok;
                            win.Close();
                        });
                    }
                    catch (ThreadAbortException)
                    {
                    }
                });
                // As a background thread it does not keep the process alive if the application
                // exits during an import.
                thread.IsBackground = true;
                thread.Start();
                if (win.ShowDialog() != true)
                {
                    thread.Abort();
                }
                else
                {
                    PrireRaMessageBox.Show(App.LangMgr.GetResource("ImportSuccessMsg"), "", PrireraMessageBoxButton.Close, PrireraMessageBoxImage.OK);
                }
            }
        }));

        #endregion
    }
}
