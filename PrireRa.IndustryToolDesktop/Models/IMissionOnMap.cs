using PrireRa.CommercialServices.Models;
using PrireRa.IndustryToolDesktop.Actions;

namespace PrireRa.IndustryToolDesktop.Models
{
    /// <summary>航线上的一项：单个航点（MissionEx）或航点集合（MissionExCollectionBase）</summary>
    public interface IMissionOnMap
    {
        MissionActionBase Action { get; }
        FlightActionType ActionType { get; set; }
        MissionExStateType StateType { get; set; }
        bool IsModified { get; set; }
        bool IsWarning { get; set; }
        bool IsSelected { get; set; }
        CopterModel CopterModelBelongTo { get; set; }
    }

    /// <summary>对应数据库实体的模型</summary>
    public interface IEFContext<T>
    {
        T EFEntity { get; set; }
    }

    public enum MissionExStateType
    {
        NotArrived,
        Arriving,
        Arrived,
        Left,
        Abort,
        ArrivingAbort
    }

    /// <summary>航线时间估算用的飞控参数</summary>
    public class FlightParamInfo
    {
        public float Wpnav_speed;
        public float Wpnav_accel;
        public float Wpnav_accel_z;
        public float Land_slow_alt;
        public float Land_speed;
        public float Wpnav_speed_up;
        public float Wpnav_speed_down;
        public float Rtl_alt;
        public float Angle_yaw_speed;
        public float Angle_yaw_acc;
        public float Circle_rate;
    }
}
