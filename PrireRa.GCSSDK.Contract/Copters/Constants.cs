/*
 * Flight limits kept as compile-time constants. Their values are copied into any code that reads
 * them, so changing one needs that code recompiled.
 */
namespace PrireRa.Copters
{
    using System.Runtime.Versioning;



    public static class Constants
    {
        public const float MAX_ACCEL = 10f;
        public const ushort MAX_CHANNEL_DELTA = 370;
        public const float MAX_TILT_IN_FLIGHT = 45f;
        public const float MAX_VEL = 5f;
    }
}
