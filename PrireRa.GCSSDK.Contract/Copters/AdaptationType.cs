/*
 * Firmware adaptation kinds. Px4 is an alias that shares PX4's value 1.
 */
namespace PrireRa.Copters
{
    using System.Runtime.Versioning;



    public enum AdaptationType
    {
        PRIRERA,
        PX4,
        Px4 = PX4,
        Px4Pilot,
        Vaild,
    }
}
