/*
 * Turn command carrying a float Yaw, which can be negative or fractional, unlike
 * GoToFlightAction's ushort yaw; the constructor sets Type to Turn.
 */
namespace PrireRa.CommercialServices.Models
{
    /// <summary>
    /// 转向动作类
    /// </summary>
    public class TurnFlightAction : FlightActionBase
    {
        private float _Yaw;
        /// <summary>
        /// 载荷偏航角
        /// </summary>
        public float Yaw
        {
            get { return _Yaw; }
            set { _Yaw = value; }
        }

        public TurnFlightAction()
        {
            Type = FlightActionType.Turn;
        }
    }
}
