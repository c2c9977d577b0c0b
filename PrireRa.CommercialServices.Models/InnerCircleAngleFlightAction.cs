/*
 * Go-to action variant that adds a direction flag and is tagged InnerCircleAngle by its
 * constructor.
 */
using Newtonsoft.Json.Linq;
using System;

namespace PrireRa.CommercialServices.Models
{
    public class InnerCircleAngleFlightAction : GoToFlightAction
    {
        /// <summary>
        /// 0:逆时针 1:顺时针
        /// </summary>
        public int IsClockwise { get; set; }

        public InnerCircleAngleFlightAction()
        {
            this.Type = FlightActionType.InnerCircleAngle;
        }
    }
}
