/*
 * Extends the go-to action with a turn count, keeping all inherited go-to fields and stamping Type
 * as Circle in the constructor.
 */
using Newtonsoft.Json.Linq;
using System;

namespace PrireRa.CommercialServices.Models
{
    public class CircleFlightAction : GoToFlightAction
    {
        /// <summary>
        /// 绕中心点转过的圈数, >0
        /// </summary>
        public float TurnsNumber { get; set; }

        public CircleFlightAction()
        {
            this.Type = FlightActionType.Circle;
        }
    }
}
