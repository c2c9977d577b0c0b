/*
 * Substitutes an application resource for a null binding value and passes every other value
 * through unchanged.
 */
using System;
using System.Windows;
using System.Windows.Data;


namespace PrireRa.IndustryToolDesktop.Converters
{
    class NullToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                // TryFindResource returns null when the key MainBackground is not found, so the
                // binding then receives null.
                return Application.Current.TryFindResource("MainBackground");
            }
            else
            {
                return value;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way only; writing back throws.
            throw new NotSupportedException();
        }
    }
}
