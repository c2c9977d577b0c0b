/*
 * Extension helpers that turn a raw byte into GpsFixType and judge a fix only by its numeric
 * value.
 */
namespace PrireRa.Copters
{
    using System.Runtime.CompilerServices;

    public static class GpsFixTypeRelatedExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsOk(this GpsFixType fixType)
        {
            return (byte)fixType >= 3;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static GpsFixType ToGpsFixType(this byte value)
        {
            // Byte 1 becomes NoFix, and any other byte is cast unchanged, so 3 becomes
            // (GpsFixType)3 and IsOk returns true for it.
            return value == 1 ? GpsFixType.NoFix : (GpsFixType)value;
        }
    }
}
