namespace PrireRa.CommercialServices.Models
{
    /// <summary>
    /// 起飞动作
    /// </summary>
    public class TakeOffFlightAction : FlightActionBase
    {
        /// <summary>
        /// 起飞高度(单位：米)
        /// </summary>
        public float Altitude { get; set; }

        public float Param1 { get; set; }

        public float Param2 { get; set; }

        public float Param3 { get; set; }

        public float Param4 { get; set; }

        public TakeOffFlightAction()
        {
            Type = FlightActionType.TakeOff;
        }
    }
}
