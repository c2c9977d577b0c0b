/*
 * Returns a connected or disconnected icon for a boolean state; both images are created lazily on
 * first need and kept in static fields, so all instances share them.
 */
using System;
using System.Windows.Media.Imaging;
using PrireRa.IndustryToolDesktop.Views;

namespace PrireRa.IndustryToolDesktop.Converters
{
    public class UCloudConnectionStateToUriConverter : OneWayValueConverter
    {
        private static BitmapImage _connectedImg;
        private static BitmapImage _disconnectedImg;

        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only a boxed true picks the connected icon; false, null or any other value gets the
            // disconnected one.
            if (value is bool && (bool)value)
            {
                if (_connectedImg == null)
                {
                    _connectedImg = new BitmapImage(new Uri("./Resources/icon_connected@3x.png", UriKind.RelativeOrAbsolute));
                }

                return _connectedImg;
            }

            if (_disconnectedImg == null)
            {
                _disconnectedImg = new BitmapImage(new Uri("./Resources/icon_disconnected@3x.png", UriKind.RelativeOrAbsolute));
            }

            return _disconnectedImg;
        }
    }
}
