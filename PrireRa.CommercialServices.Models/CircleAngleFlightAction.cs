/*
 * Holds the settings for a collection action that circles through an angle, with radius, altitude
 * change, direction and start angle; the constructor sets the inherited Type to CircleAngle so the
 * instance is recognised as this kind.
 */
using Newtonsoft.Json.Linq;
using System;

namespace PrireRa.CommercialServices.Models
{
    public class CircleAngleFlightAction : CollectionFlightActionBase
    {
        public float Angle { get; set; }

        public float Radius { get; set; }

        /// <summary>
        ///  升降高度
        /// </summary>
        public float Altitude { get; set; }

        /// <summary>
        /// 0:逆时针 1:顺时针
        /// </summary>
        public int IsClockwise { get; set; }

        /// <summary>
        /// >0
        /// </summary>
        public float StartAngle { get; set; }
        public CircleAngleFlightAction()
        {
            this.Type = FlightActionType.CircleAngle;
        }
    }
}
