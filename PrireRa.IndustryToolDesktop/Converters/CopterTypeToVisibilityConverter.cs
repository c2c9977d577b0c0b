/*
 * Shows an element only when the copter type's enum name appears in a '|'-separated string
 * parameter. For example, the parameter "Ghost|EH184" makes EH184 Visible and UD10 Hidden.
 * Matching is exact and case-sensitive. A null or non-string parameter hides the element.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Views;

namespace PrireRa.IndustryToolDesktop.Converters
{
    public class CopterTypeToVisibilityConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is PrireRaCopterType && parameter is string)
            {
                var enumType = (PrireRaCopterType)value;
                var paramStr = parameter.ToString();
                var commStr = enumType.ToString();

                if (paramStr.Split('|').Any(x => x == commStr))
                {
                    return Visibility.Visible;
                }
            }

            return Visibility.Hidden;
        }
    }
}
