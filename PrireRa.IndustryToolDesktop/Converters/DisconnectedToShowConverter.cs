/*
 * Shows an indicator only when the first bound flag (connected) is true and the second (data
 * received) is false.
 */
using PrireRa.IndustryToolDesktop.Views;
using System;
using System.Globalization;
using System.Windows;

namespace PrireRa.IndustryToolDesktop.Converters
{
    internal class DisconnectedToShowConverter : OneWayMultiValueConverter
    {
        public override object Convert(object[] values, Type targetType,
            object parameter, CultureInfo culture)
        {
            if (values.Length == 2
                && values[0] is bool
                && values[1] is bool)
            {
                bool connected = (bool)values[0];
                bool dataReceived = (bool)values[1];
                // Hidden, not Collapsed, keeps the element's layout space reserved while it is not
                // shown.
                return connected && !dataReceived ? Visibility.Visible : Visibility.Hidden;
            }
            // A wrong count or non-bool inputs hide the indicator.
            return Visibility.Hidden;
        }
    }
}
