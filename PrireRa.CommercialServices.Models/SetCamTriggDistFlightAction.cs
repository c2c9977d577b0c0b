/*
 * Action whose settings travel as one raw Params string; the constructor sets Type to
 * SetCamTriggDist.
 */
using Newtonsoft.Json.Linq;
using System;

namespace PrireRa.CommercialServices.Models
{
    public class SetCamTriggDistFlightAction : FlightActionBase
    {
        public string Params { get; set; }
        public SetCamTriggDistFlightAction()
        {
            this.Type = FlightActionType.SetCamTriggDist;
        }

    }
}
