/*
 * Abstract base for flight commands, holding a name, action type and latitude/longitude; each
 * subclass sets Type in its constructor.
 */
using Newtonsoft.Json.Linq;
using System;

namespace PrireRa.CommercialServices.Models
{
    /// <summary>
    /// 飞行指令基类
    /// </summary>
    public abstract class FlightActionBase
    {
        private string _Name;
        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        private FlightActionType _Type;
        /// <summary>
        /// 动作类型
        /// </summary>
        public FlightActionType Type
        {
            get { return _Type; }
            set { _Type = value; }
        }

        private double _Latitude;
        /// <summary>
        /// 纬度
        /// </summary>
        public double Latitude
        {
            get { return _Latitude; }
            set { _Latitude = value; }
        }

        private double _Longitude;
        /// <summary>
        /// 经度
        /// </summary>
        public double Longitude
        {
            get { return _Longitude; }
            set { _Longitude = value; }
        }

        /// <summary>
        /// FlightPlan calls this with the raw JSON item when converting the item to its subclass
        /// does not give a FlightActionBase. The base does nothing, so unless a subclass overrides
        /// it, the action keeps only its constructor defaults.
        /// </summary>
        public virtual void ManualInitIfReflectFialed(JToken jToken)
        {
        }
    }
}
