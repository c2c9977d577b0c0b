/*
 * Action carrying one new speed value; the constructor sets Type to DoChangeSpeed.
 */
using Newtonsoft.Json.Linq;
using System;

namespace PrireRa.CommercialServices.Models
{
    public class DoChangeSpeedFlightAction : FlightActionBase
    {
        public float Speed { get; set; }
        public DoChangeSpeedFlightAction()
        {
            this.Type = FlightActionType.DoChangeSpeed;
        }

    }
}
