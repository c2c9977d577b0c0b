/*
 * Collection action for a panorama, holding only an extended-parameters string; the constructor
 * sets Type to Panorama.
 */
using Newtonsoft.Json.Linq;
using System;

namespace PrireRa.CommercialServices.Models
{
    public class PanoramaFlightAction : CollectionFlightActionBase
    {
        /// <summary>
        /// 暂时不支持
        /// </summary>
        public string ExtendedParams { get; set; }

        public PanoramaFlightAction()
        {
            this.Type = FlightActionType.Panorama;
        }
    }
}
