using System;

namespace PrireRa.CommercialServices.Models
{
    /// <summary>
    /// 航路点（收藏点、紧急着陆点）
    /// </summary>
    public class Waypoint
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public float Altitude { get; set; }

        public WaypointOptions Options { get; set; }

        public DateTime CreationDateTime { get; set; }

        public DateTime UpdateDateTime { get; set; }
    }
}
