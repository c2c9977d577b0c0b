/*
 * Converts a float between a raw unit and a display unit, as chosen by a ParamsType. isSrcFromFC
 * picks the direction: true goes from raw to display, false goes back.
 */
using PrireRa.IndustryToolDesktop.Models;
using System.Runtime.CompilerServices;

namespace PrireRa.IndustryToolDesktop.Views
{
    internal static class FloatConverter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static float ToTargetValue(this float value, ParamsType type, bool isSrcFromFC)
        {
            switch (type)
            {
                case ParamsType.Default:
                    {
                        return value;
                    }
                // With isSrcFromFC true, 250 becomes 2.5, and false turns 2.5 back into 250.
                case ParamsType.CmToM:
                    if (isSrcFromFC)
                    {
                        return value / 100;
                    }
                    else
                    {
                        return value * 100;
                    }
                case ParamsType.CmSecToKmH:
                    // With isSrcFromFC true, 250 becomes 250 / 100 * 3.6 = 9, and false gives 9 *
                    // 100 / 3.6 = 250.
                    if (isSrcFromFC)
                    {
                        return value / 100 * 3.6f;
                    }
                    else
                    {
                        return value * 100 / 3.6f;
                    }
                // Values not listed here pass through unchanged, as with Default.
                default:
                    return value;
            }
        }
    }
}
