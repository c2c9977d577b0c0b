/*
 * Reuses every go-to field unchanged and differs only in Type, set to SetHead.
 */
using Newtonsoft.Json.Linq;
using System;

namespace PrireRa.CommercialServices.Models
{
    public class SetHeadFlightAction : GoToFlightAction
    {
        public SetHeadFlightAction()
        {
            this.Type = FlightActionType.SetHead;
        }
    }
}
