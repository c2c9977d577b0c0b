/*
 * Avatar speed levels whose values are numbers, not ordinals: 250, 300 and 400.
 */
namespace PrireRa.Copters
{
    using System.Runtime.Versioning;



    public enum AvatarSpeedLevel
    {
        Gps = 400,
        ManualSlow = 250,
        ManualFast = 300
    }
}
