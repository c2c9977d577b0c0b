/*
 * A route view model that wraps a FlightPlan entity and keeps an observable list of map mission
 * elements. Each change to SubItems resets FirstItem and LastItem from the two ends of the list.
 * An end element that is a collection contributes its own first or last entry. After that the
 * change hands the route to WayLineHelper to renumber the elements, then flags the route as
 * modified. FavoritePoint adds an address and two notifying flags to MissionEx, and
 * FavoritePointCollection is a plain list of them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PrireRa.CommercialServices.Models;
using PrireRa.Copters;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;

namespace PrireRa.IndustryToolDesktop.Models
{
    /// <summary>
    /// 航线视图模型
    /// </summary>
    public class WayLine : ObservableObject, IEFContext<FlightPlan>
    {
        private String _Name;
        private Double _Stretch;      //拉升高度

        private bool _IsModified;
        private MissionEx _FirstItem, _LastItem;
        private AirlineGMapRoute _Route;

        private readonly ObservableCollection<IMissionOnMap> _SubItems;  //航线

        /// <summary>
        /// Unlike most properties here, its setter writes the field directly and raises no
        /// PropertyChanged, so bindings are not told when it changes.
        /// </summary>
        private int _IndexCount;   //航线中，航点总数

        private TimeSpan _Timespan; //飞行时常
        private PrireRaCopterType _CopterTypeForCalTimespan; // 计算飞行时常的默认飞行器规格
        /// <summary>
        /// 航线中，IndexCount航点子集合
        /// </summary>
        public ObservableCollection<IMissionOnMap> SubItems
        {
            get { return _SubItems; }
        }

        /// <summary>
        /// 航线中，航点总数
        /// </summary>
        public int IndexCount
        {
            get { return _IndexCount; }
            set { _IndexCount = value; }
        }

        public Double Stretch
        {
            get { return _Stretch; }
            set { Set(nameof(Stretch), ref _Stretch, value); }
        }

        /// <summary>
        /// 航线飞行时常
        /// </summary>
        public TimeSpan Timespan
        {
            get { return _Timespan; }
            set { Set(nameof(Timespan), ref _Timespan, value); }
        }

        /// <summary>
        /// 计算飞行时常指定计算的飞行器猎刑
        /// </summary>
        public PrireRaCopterType CopterTypeForCalTimespan
        {
            get { return _CopterTypeForCalTimespan; }
            set { Set(nameof(CopterTypeForCalTimespan), ref _CopterTypeForCalTimespan, value); }
        }

        /// <summary>
        /// 航线名称
        /// </summary>
        public string Name
        {
            get { return _Name; }
            set
            {
                // MvvmLight's Set returns true only when the new name differs from the stored one,
                // so assigning the same name again leaves IsModified untouched.
                if (Set(nameof(Name), ref _Name, value))
                {
                    IsModified = true;
                }
            }
        }

        /// <summary>
        /// 航线 是否已修改标识位
        /// </summary>
        public bool IsModified
        {
            get { return _IsModified; }
            set { Set(nameof(IsModified), ref _IsModified, value); }
        }

        /// <summary>
        /// 航线起点
        /// </summary>
        public MissionEx FirstItem
        {
            get { return _FirstItem; }
            set { Set(nameof(FirstItem), ref _FirstItem, value); }
        }

        /// <summary>
        /// 航线终点
        /// </summary>
        public MissionEx LastItem
        {
            get { return _LastItem; }
            set { Set(nameof(LastItem), ref _LastItem, value); }
        }

        public AirlineGMapRoute Route
        {
            get { return _Route; }
            set { Set(nameof(Route), ref _Route, value); }
        }

        /// <summary>
        /// The parameterless constructor gives it a fresh FlightPlan, while the other constructor
        /// wraps the entity passed in without copying it.
        /// </summary>
        public FlightPlan EFEntity { get; set; }

        #region Construction
        public WayLine()
        {
            _SubItems = new ObservableCollection<IMissionOnMap>();

            EFEntity = new FlightPlan();

            SubItems.CollectionChanged += SubItems_CollectionChanged;
        }

        public WayLine(FlightPlan context)
        {
            _SubItems = new ObservableCollection<IMissionOnMap>();

            EFEntity = context;

            SubItems.CollectionChanged += SubItems_CollectionChanged;
        }

        /// <summary>
        /// After this runs, edits to SubItems no longer update FirstItem, LastItem or IsModified.
        /// </summary>
        public void Dispose()
        {
            SubItems.CollectionChanged -= SubItems_CollectionChanged;
        }

        /// <summary>
        /// Only SubItems is subscribed, so the sender is always that collection. Any add, remove,
        /// move, replace or reset recomputes both ends.
        /// </summary>
        private void SubItems_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            var items = sender as ObservableCollection<IMissionOnMap>;
            // Ensure the existences of first item and last item of original items collection
            if (items.Count > 0)
            {
                var tmp1 = items[0] as MissionEx;
                if (tmp1 != null)
                {
                    FirstItem = tmp1;
                }
                else
                {
                    var tmp11 = items[0] as MissionExCollectionBase;
                    if (tmp11 != null)
                    {
                        FirstItem = tmp11.FirstOrDefault();
                    }
                }

                // With exactly one element, LastItem is set to null even though FirstItem was just
                // filled from that same element.
                if (items.Count > 1)
                {
                    var tmp2 = items[items.Count - 1] as MissionEx;
                    if (tmp2 != null)
                    {
                        LastItem = tmp2;
                    }
                    else
                    {
                        var tmp22 = items[items.Count - 1] as MissionExCollectionBase;
                        if (tmp22 != null)
                        {
                            LastItem = tmp22.LastOrDefault();
                        }
                    }
                }
                else
                {
                    LastItem = null;
                }
            }
            else
            {
                FirstItem = LastItem = null;
            }

            // Renumbering runs only after both ends are settled, and it runs on every change,
            // including one that empties the list.
            Helpers.WayLineHelper.RefreshIndexForSubItem(this);
            IsModified = true;
        }

        #endregion
    }

    /// <summary>
    /// 收藏点
    /// </summary>
    public class FavoritePoint: MissionEx
    {
        private string _Address;

        /// <summary>
        /// 地址
        /// </summary>
        public string Address
        {
            get { return _Address; }
            set { Set(nameof(Address), ref _Address, value); }
        }

        private bool _IsLocationChanged;
        /// <summary>
        /// 位置可编辑开关
        /// </summary>
        public bool IsLocationChanged
        {
            get { return _IsLocationChanged; }
            set { Set(nameof(IsLocationChanged), ref _IsLocationChanged, value); }
        }

        private bool _IsAltitudeChanged;
        /// <summary>
        /// 高度可编辑差控
        /// </summary>
        public bool IsAltitudeChanged
        {
            get { return _IsAltitudeChanged; }
            set { Set(nameof(IsAltitudeChanged), ref _IsAltitudeChanged, value); }
        }

        #region constructor
        public FavoritePoint()
        {

        }

        /// <summary>
        /// Builds the point from a Waypoint through the MissionEx base constructor, and leaves
        /// Address and both flags at their defaults.
        /// </summary>
        public FavoritePoint(Waypoint wp) : base(wp)
        {

        }
        #endregion
    }

    /// <summary>
    /// 收藏点集合
    /// </summary>
    public class FavoritePointCollection: List<FavoritePoint>
    {
        /// <summary>
        /// A plain List, so adding or removing points raises no collection-change notifications.
        /// </summary>
        public FavoritePointCollection()
        {

        }
    }
}
