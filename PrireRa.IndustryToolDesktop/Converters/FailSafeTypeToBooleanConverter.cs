/*
 * Returns true only when the bound FailSafeType shares bits with every flag named in the converter
 * parameter. Otherwise, including for non-matching input types, it returns false.
 */
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Views;
using System;
using System.Globalization;

namespace PrireRa.IndustryToolDesktop.Converters
{
    internal class FailSafeTypeToBooleanConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is FailSafeType && parameter is string)
            {
                var type = (FailSafeType)value;
                FailSafeType parameterType;
                // The parameter is a plus-separated list of flag names, such as "A+B". Each name
                // must share at least one set bit with the value.
                foreach (var item in ((string)parameter).Split('+'))
                {
                    if (Enum.TryParse(item, out parameterType))
                    {
                        // A parsed flag whose value is zero always fails this test.
                        if ((type & parameterType) == 0)
                            return false;
                    }
                    else
                        return false;
                }
                return true;
            }
            return false;
        }
    }
}
