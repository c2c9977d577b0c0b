/*
 * S-shaped route variant of GoToFlightAction with every field inherited; only its Type differs,
 * set to SGoTo.
 */
using System;

namespace PrireRa.CommercialServices.Models
{
    /// <summary>
    /// S型航线动作类型
    /// </summary>
    public class SGoToFlightAction: GoToFlightAction
    {
        public SGoToFlightAction()
        {
            Type = FlightActionType.SGoTo;
        }
    }
}
