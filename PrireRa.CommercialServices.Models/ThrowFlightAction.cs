/*
 * Throw command with no fields of its own; the constructor sets Type to Throw.
 */
namespace PrireRa.CommercialServices.Models
{
    /// <summary>
    /// 投掷指令
    /// </summary>
    public class ThrowFlightAction : FlightActionBase
    {
        public ThrowFlightAction()
        {
            Type = FlightActionType.Throw;
        }
    }
}
