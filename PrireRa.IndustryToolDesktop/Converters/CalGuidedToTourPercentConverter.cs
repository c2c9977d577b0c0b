/*
 * Turns two bound doubles into their ratio, clamped to the range 0 to 1, such as a progress
 * fraction.
 */
using PrireRa.IndustryToolDesktop.Views;
using System;
using System.Globalization;

namespace PrireRa.IndustryToolDesktop.Converters
{
    internal class CalGuidedToTourPercentConverter : OneWayMultiValueConverter
    {
        public override object Convert(object[] values, Type targetType, object parameter,
           CultureInfo culture)
        {
            if (values.Length == 2 && values[0] is double
                && values[1] is double)
            {
                double v1 = (double)values[0];
                double v2 = (double)values[1];
                // A zero divisor returns 0 rather than infinity or NaN.
                if (v2 == 0)
                    return 0d;
                // Example: 30 / 120 gives 0.25. 150 / 100 gives 1.5, clamped to 1. A negative
                // divisor with a positive numerator goes below 0 and is clamped to 0.
                double result = v1 / v2;
                if (result > 1)
                    result = 1;
                else if (result < 0)
                    result = 0;
                return result;
            }
            return 0d;
        }
    }
}
