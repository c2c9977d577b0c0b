/*
 * Maps a copter's connection state to a visibility, with the converter parameter choosing between
 * two opposite mappings.
 */
using System;
using System.Windows;
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Views;

namespace PrireRa.IndustryToolDesktop.Converters
{
    public class CopterIsConnectedToVisibilityConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // With parameter "HiddenWhenDisconnected", a connected copter gives Hidden and
            // anything else gives Visible; with any other parameter, only a connected copter gives
            // Visible.
            if (parameter?.ToString() == "HiddenWhenDisconnected")
            {
                if (value is ICopter copter)
                    return copter.IsConnected ? Visibility.Hidden : Visibility.Visible;
                return Visibility.Visible;
            }
            else
            {
                if (value is ICopter copter)
                    return copter.IsConnected ? Visibility.Visible : Visibility.Hidden;
                return Visibility.Hidden;
            }
        }
    }
}
