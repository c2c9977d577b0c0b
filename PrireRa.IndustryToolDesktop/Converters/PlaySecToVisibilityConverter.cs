/*
 * Shows one of three rotating elements from a float seconds value. The value is truncated to int,
 * taken modulo 3 and compared with the integer parameter; for example, 7.8 gives 7 % 3 = 1, so
 * parameter 1 is Visible.
 */
using System;
using System.Globalization;
using System.Windows;
using PrireRa.IndustryToolDesktop.Views;

namespace PrireRa.IndustryToolDesktop.Converters
{
    internal class PlaySecToVisibilityConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is float)
            {
                if(int.TryParse(parameter?.ToString(), out int param))//然后校验是否存在
                {
                    return (int)(float)value % 3 == param ? Visibility.Visible: Visibility.Hidden;
                }
                
            }

            return Visibility.Hidden;
        }
    }
}
