/*
 * Returns Visible as soon as any bound value is a true bool, and Hidden when none is, including an
 * empty array; values that are not bools are ignored.
 */
using System;
using System.Globalization;
using System.Windows;

using PrireRa.IndustryToolDesktop.Views;

namespace PrireRa.IndustryToolDesktop.Converters
{
    class EitherTrueToVisibilityConverter : OneWayMultiValueConverter
    {
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            foreach (var item in values)
            {
                if (item is bool && (bool)item)
                {
                    return Visibility.Visible;
                }
            }
            return Visibility.Hidden;

        }
    }
}
