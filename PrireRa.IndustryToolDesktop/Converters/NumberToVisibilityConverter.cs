/*
 * Holds two null-to-visibility converters. IsNullToVisibilityConverter normally shows non-null
 * values, and inverts when its parameter is "AnyValueNull". NumberToVisibilityConverter ignores
 * its parameter and shows an element only for null. Both use Hidden, which keeps layout space.
 */
using System;
using System.Windows;
using System.Windows.Data;
using PrireRa.IndustryToolDesktop.Views;

namespace PrireRa.IndustryToolDesktop.Converters
{
    public class IsNullToVisibilityConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The null-conditional call compared with == true sends a null parameter to the else
            // branch.
            if (parameter?.Equals("AnyValueNull") == true)
            {
                return value == null ? Visibility.Visible : Visibility.Hidden;
            }
            else
            {
                // Default branch: a non-null value is visible and null is hidden.
                return value == null ? Visibility.Hidden : Visibility.Visible;
            }


        }
    }

    class NumberToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return (Visibility.Visible);
            }
            else
            {
                return (Visibility.Hidden);
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way only; writing back throws.
            throw new NotSupportedException();
        }
    }
}
