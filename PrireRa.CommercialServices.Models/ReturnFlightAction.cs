/*
 * Return-home command with no fields of its own; the constructor sets Type to Return.
 */
namespace PrireRa.CommercialServices.Models
{
    /// <summary>
    /// 返航动作
    /// </summary>
    public class ReturnFlightAction : FlightActionBase
    {
        public ReturnFlightAction()
        {
            Type = FlightActionType.Return;
        }
    }
}
