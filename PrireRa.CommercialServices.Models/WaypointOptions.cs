/*
 * Flag set for waypoints: None is 0, Favorite is 1, EmergencyLZ is 2.
 */
using System;

namespace PrireRa.CommercialServices.Models
{
    /// <summary>
    /// 航路点选项（1-收藏点；2-紧急着陆点）
    /// </summary>
    [Flags]
    public enum WaypointOptions
    {
        None,
        Favorite,
        EmergencyLZ,
    }
}
