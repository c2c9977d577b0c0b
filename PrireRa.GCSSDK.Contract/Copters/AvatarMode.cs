/*
 * Byte-sized avatar modes. GpsForce 129 and ManualForce 130 are Gps 1 and Manual 2 with bit 128
 * set.
 */
namespace PrireRa.Copters
{
    using System.Runtime.Versioning;



    public enum AvatarMode : byte
    {
        Disable,
        Gps,
        Manual,
        Controllable,
        OnlyYawContorllable,
        GpsForce = 129,
        ManualForce = 130
    }
}
