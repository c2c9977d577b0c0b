namespace PrireRa.CommercialServices.Models
{
    /// <summary>
    /// 悬停等待动作
    /// </summary>
    public class WaitFlightAction : FlightActionBase
    {
        /// <summary>
        /// 等待时间(单位：秒)
        /// </summary>
        public float Seconds { get; set; }

        public WaitFlightAction()
        {
            Type = FlightActionType.Wait;
        }
    }
}
