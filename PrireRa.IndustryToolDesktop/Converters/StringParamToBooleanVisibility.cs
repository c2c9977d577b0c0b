/*
 * Binds a bool, such as a radio button's checked state, to whether a value's text matches the
 * parameter text, ignoring case.
 */
using System;
using System.Windows;
using System.Windows.Data;
using PrireRa.IndustryToolDesktop.Models;

namespace PrireRa.IndustryToolDesktop.Converters
{
    public class StringParamToBooleanVisibility : IValueConverter
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null value or parameter reads as false. Otherwise both are turned into text and
            // compared with invariant culture, so "Auto" matches "AUTO".
            if (value == null || parameter == null) return false;
            var valueString = value.ToString();
            var parameterString = parameter.ToString();
            return valueString.Equals(parameterString, StringComparison.InvariantCultureIgnoreCase);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Writes the parameter text back only when the bool is true; false gives null, and a
            // non-bool value makes the cast throw.
            if (value == null || parameter == null) return null;
            if ((bool)value)
            {
                return parameter.ToString();
            }
            return null;
        }
    }
}
