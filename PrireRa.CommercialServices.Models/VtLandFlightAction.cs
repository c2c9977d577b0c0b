/*
 * Landing action subtype that adds nothing but its Type, set to VtLand.
 */
using Newtonsoft.Json.Linq;
using System;

namespace PrireRa.CommercialServices.Models
{
    public class VtLandFlightAction : LandFlightAction
    {
        public VtLandFlightAction()
        {
            this.Type = FlightActionType.VtLand;
        }
    }
}
