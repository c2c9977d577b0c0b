/*
 * Describes a flight action that adjusts a PWM output channel, with an enable flag and two
 * pulse-width and duration pairs; the constructor stamps the inherited Type as AdjustPwm.
 */
using Newtonsoft.Json.Linq;
using System;

namespace PrireRa.CommercialServices.Models
{
    public class AdjustPwmFlightAction : FlightActionBase
    {
        public int ChannelNo { get; set; }

        public bool IsEnabled { get; set; }

        public int PulseWidth1 { get; set; }

        public int LastSeconds1 { get; set; }

        public int PulseWidth2 { get; set; }

        public int LastSeconds2 { get; set; }
        public AdjustPwmFlightAction()
        {
            this.Type = FlightActionType.AdjustPwm;
        }
    }
}
