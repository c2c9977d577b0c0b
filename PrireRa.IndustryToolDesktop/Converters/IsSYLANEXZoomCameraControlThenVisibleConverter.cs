/*
 * Visible when the bound value is a SYLANEXZoomCameraControlViewModel, including derived types;
 * any other value, including null, gives Hidden.
 */
using System;
using System.Globalization;
using System.Windows;

using PrireRa.IndustryToolDesktop.ViewModel;
using PrireRa.IndustryToolDesktop.Views;

namespace PrireRa.IndustryToolDesktop.Converters
{
    public class IsSYLANEXZoomCameraControlThenVisibleConverter : OneWayValueConverter
    {

        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is SYLANEXZoomCameraControlViewModel)
            {
                return Visibility.Visible;
            }

            return Visibility.Hidden;
        }
    }
}
