/*
 * Action carrying two generic float parameters, Param1 and Param2, and tagged DoJump by its
 * constructor.
 */
using Newtonsoft.Json.Linq;
using System;

namespace PrireRa.CommercialServices.Models
{
    public class DoJumpFlightAction : FlightActionBase
    {
        public float Param1 { get; set; }

        public float Param2 { get; set; }
        public DoJumpFlightAction()
        {
            this.Type = FlightActionType.DoJump;
        }

    }
}
