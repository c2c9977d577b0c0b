/*
 * Action holding an altitude, tagged DoLandStart on construction.
 */
using Newtonsoft.Json.Linq;
using System;

namespace PrireRa.CommercialServices.Models
{
    public class DoLandStartFlightAction : FlightActionBase
    {
        public float Altitude { get; set; }
        public DoLandStartFlightAction()
        {
            this.Type = FlightActionType.DoLandStart;
        }
        /// <summary>
        /// Empty body, so for this action the hook does nothing and does not call the base version.
        /// </summary>
        public override void ManualInitIfReflectFialed(JToken jToken)
        {
        }
    }
}
