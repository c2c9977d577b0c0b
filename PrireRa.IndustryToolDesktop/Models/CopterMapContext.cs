using System.Collections.Generic;
using GMap.NET;
using GMap.NET.WindowsPresentation;
using PrireRa.IndustryToolDesktop.Views;

namespace PrireRa.IndustryToolDesktop.Models
{
    /// <summary>
    /// 一架飞机在地图上的元素：飞机、Home点、目标点标记和飞行轨迹
    /// </summary>
    public class CopterMapContext
    {
        public MyGMapControl MapView { get; set; }
        public CpGMapMarker CopterMarker { get; set; }
        public GMapMarker HomeMarker { get; set; }
        public GMapMarker TargetMarker { get; set; }
        public List<GMapRoute> FloughtTrail { get; } = new List<GMapRoute>();
        public PointLatLng? LastTrailPoint { get; set; }
        public bool IsShouldShowTrail { get; set; }
        public GMapRoute TrailFromHomeToFirstGoToWp { get; set; }
        public bool HasLinkedHomeMarkToTakeOffMark { get; set; }
        public bool HasUpdatedHomePosition { get; set; }
    }

    public enum GpsDataType
    {
        WGS84,
        GCJ02,
        BD09
    }

    public enum MarkerType
    {
        Start,
        End,
        Gap,
        Copter,
        GroundControlStation,
        Manual,
        UserDefine
    }
}
