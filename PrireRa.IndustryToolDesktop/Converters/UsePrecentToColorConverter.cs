/*
 * Colors a usage-percentage indicator: a double above 89.9 gets the RedTextBrush resource, and
 * every other value gets a brush of fixed RGB color. Converting back throws.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace PrireRa.IndustryToolDesktop.Converters
{
    class UsePrecentToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            if (value is double doubleValue)
            {
                if(doubleValue> 89.9)
                {
                    return Application.Current.TryFindResource("RedTextBrush");
                }
            }
            // Unlike the red case, which comes from resources, a new SolidColorBrush is built on
            // each call that falls here.
            return new SolidColorBrush(Color.FromRgb(57, 227, 123));
        }

        public object ConvertBack(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
