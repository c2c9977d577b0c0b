/*
 * Go-to action with no added members; only its Type differs, set to InnerGoTo.
 */
using Newtonsoft.Json.Linq;
using System;

namespace PrireRa.CommercialServices.Models
{
    public class InnerGoToFlightAction : GoToFlightAction
    {
        public InnerGoToFlightAction()
        {
            this.Type = FlightActionType.InnerGoTo;
        }
    }
}
