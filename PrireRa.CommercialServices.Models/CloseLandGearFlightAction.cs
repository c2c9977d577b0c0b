/*
 * Parameterless action whose only content is its Type, set to CloseLandGear when constructed.
 */
using Newtonsoft.Json.Linq;
using System;

namespace PrireRa.CommercialServices.Models
{
    public class CloseLandGearFlightAction : FlightActionBase
    {
        public CloseLandGearFlightAction()
        {
            this.Type = FlightActionType.CloseLandGear;
        }
    }
}
