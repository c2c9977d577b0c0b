/*
 * Multiplies a bound double by a factor taken wholly from the converter parameter, and supports no
 * conversion back.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace PrireRa.IndustryToolDesktop.Converters
{
    internal class ReducedByHalfDoubleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            double num = 0;
            if (value is double)
            {
                // The parameter is parsed with the current thread culture. Example: value 10 with
                // parameter "0.5" gives 5. A missing or unparsable parameter, or a non-double
                // value, gives int 0.
                if (double.TryParse(parameter?.ToString(), out num))
                    return (double)value * num;
            }


            return 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

}
