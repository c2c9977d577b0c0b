/*
 * Chooses text color from a usage percentage: a double above 89.9 gets the RedTextBrush resource,
 * and a lower value or a non-double gets WhiteTextBrush. Converting back throws.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace PrireRa.IndustryToolDesktop.Converters
{
    class UsePrecentTextToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            if (value is double doubleValue)
            {
                // The threshold is strict, so 89.9 stays white while 89.95 turns red.
                if(doubleValue> 89.9)
                {
                    // TryFindResource returns null instead of throwing when the key is absent.
                    return Application.Current.TryFindResource("RedTextBrush");
                }
                return Application.Current.TryFindResource("WhiteTextBrush");
            }
            return Application.Current.TryFindResource("WhiteTextBrush");
        }

        public object ConvertBack(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
