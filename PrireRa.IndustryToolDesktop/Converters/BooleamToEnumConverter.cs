/*
 * Two-way converter for radio-style bindings: it reports whether the bound value equals the
 * converter parameter, and when the control is set to true it writes that parameter back as the
 * new value.
 */
using System;
using System.Windows.Data;

namespace PrireRa.IndustryToolDesktop.Converters
{
    public class BooleamToEnumConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value != null && value.Equals(parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Returning Binding.DoNothing when the control turns false leaves the source
            // unchanged, so deselecting one option does not overwrite the value chosen by another.
            if (value == null || !value.Equals(true))
                return Binding.DoNothing;
            else
                return parameter;
        }
    }
}
