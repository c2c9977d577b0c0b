/*
 * Landing command with no fields beyond the base; its constructor sets Type to Land.
 */
namespace PrireRa.CommercialServices.Models
{
    /// <summary>
    /// 降落动作
    /// </summary>
    public class LandFlightAction : FlightActionBase
    {
        public LandFlightAction()
        {
            Type = FlightActionType.Land;
        }
    }
}
