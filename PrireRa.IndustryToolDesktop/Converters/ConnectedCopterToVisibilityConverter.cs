/*
 * Shows an element while the bound copter reports that it is connected; a disconnected copter,
 * null or any non-ICopter value hides it, and Hidden keeps its layout space.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using PrireRa.Copters;

namespace PrireRa.IndustryToolDesktop.Converters
{
    public class ConnectedCopterToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is ICopter copter)
                return copter.IsConnected ? Visibility.Visible : Visibility.Hidden;
            return Visibility.Hidden;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
