/*
 * Generic converter from a boolean to one of two values of type T, set through the constructor or
 * the properties, with a reverse mapping back to bool.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;

namespace PrireRa.IndustryToolDesktop.Converters
{
    public class BooleanConverter<T> : IValueConverter
    {
        public virtual T False { get; set; }

        public virtual T True { get; set; }
        public BooleanConverter(T trueValue, T falseValue)
        {
            True = trueValue;
            False = falseValue;
        }

        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null or any non-bool input yields False.
            return value is bool && (bool)value ? True : False;
        }

        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a value equal to True maps back to true; any other value, including one that is
            // neither True nor False, gives false.
            return value is T && EqualityComparer<T>.Default.Equals((T)value, True);
        }

    }
}
