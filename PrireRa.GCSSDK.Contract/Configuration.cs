/*
 * Holds one process-wide flag as a static auto-property, which stays false until some code sets
 * it.
 */
using System.Runtime.CompilerServices;

namespace PrireRa
{
    public static class Configuration
    {
        public static bool IsGimbalControlledByVr
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get;
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            set;
        }
    }
}
