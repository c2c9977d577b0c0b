/*
 * Collection action for a survey grid, storing control bar positions and extended parameters as
 * strings; the constructor sets Type to SurveyGrid.
 */
using Newtonsoft.Json.Linq;
using System;

namespace PrireRa.CommercialServices.Models
{
    public class SurveyGridFlightAction : CollectionFlightActionBase
    {
        public string ControlBarsPos { get; set; }

        /// <summary>
        /// 暂时不支持
        /// </summary>
        public string ExtendedParams { get; set; }
        public SurveyGridFlightAction()
        {
            this.Type = FlightActionType.SurveyGrid;
        }
    }
}
