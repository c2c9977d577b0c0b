/*
 * Combines several bound values into one visibility that is visible only when every value is the
 * boolean true.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace PrireRa.IndustryToolDesktop.Converters
{
    class AllTrueToVisibleConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values != null)
            {
                // Null or non-bool entries count as not true, so they hide the element, while an
                // empty array passes All and gives Visible; Hidden keeps the element's layout
                // space.
                return (values.All(x => true.Equals(x)) ? Visibility.Visible : Visibility.Hidden);
            }
            return Visibility.Hidden;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
