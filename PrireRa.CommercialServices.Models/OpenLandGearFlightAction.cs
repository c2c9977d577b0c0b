/*
 * Parameterless action whose only content is its Type, set to OpenLandGear at construction.
 */
using Newtonsoft.Json.Linq;
using System;

namespace PrireRa.CommercialServices.Models
{
    public class OpenLandGearFlightAction : FlightActionBase
    {
        public OpenLandGearFlightAction()
        {
            this.Type = FlightActionType.OpenLandGear;
        }
    }
}
