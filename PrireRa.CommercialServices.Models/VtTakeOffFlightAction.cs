/*
 * Take-off action subtype that adds nothing but its Type, set to VtTakeOff.
 */
using Newtonsoft.Json.Linq;
using System;

namespace PrireRa.CommercialServices.Models
{
    public class VtTakeOffFlightAction : TakeOffFlightAction
    {
        public VtTakeOffFlightAction()
        {
            this.Type = FlightActionType.VtTakeOff;
        }
    }
}
