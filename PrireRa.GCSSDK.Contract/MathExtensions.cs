/*
 * Generic comparison helpers for value types: IsInRange tests an inclusive range and Limit clamps
 * to optional bounds. Both throw ArgumentException when min is greater than max.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace PrireRa
{
    public static class MathExtensions
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IsInRange<T>(this T value, T min, T max)
            where T : struct, IComparable<T>
        {
            if (min.CompareTo(max) > 0)
                throw new ArgumentException(string.Format("{0} should be smaller than {1}. The values are: {0}={2}; {1}={3}"
                    , nameof(min), min, nameof(max), max));

            // Both ends are inclusive: 5.IsInRange(1, 5) is true and 6.IsInRange(1, 5) is false.
            return value.CompareTo(min) >= 0 && !(value.CompareTo(max) > 0);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static T Limit<T>(this T value, T? min = null, T? max = null)
            where T : struct, IComparable<T>
        {
            if (min.HasValue && max.HasValue)
            {
                if (min.Value.CompareTo(max.Value) > 0)
                    throw new ArgumentException(string.Format("{0} should be smaller than {1}. The values are: {0}={2}; {1}={3}"
                        , nameof(min), min, nameof(max), max));
            }

            // One bound alone is allowed, so 7.Limit(max: 5) returns 5 and 7.Limit(min: 10)
            // returns 10; omitting both throws.
            if (!min.HasValue && !max.HasValue)
                throw new ArgumentException($"The min and the max arguments cannot be both null.");

            if (min.HasValue && value.CompareTo(min.Value) < 0)
                return min.Value;

            if (max.HasValue && value.CompareTo(max.Value) > 0)
                return max.Value;

            return value;
        }
    }
}
