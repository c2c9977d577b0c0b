/*
 * Chooses the server connection icon: true gives the connected image, and false, null or any
 * non-bool value gives the disconnected one.
 */
using PrireRa.IndustryToolDesktop.Views;
using System;
using System.Globalization;
using System.Windows.Media.Imaging;

namespace PrireRa.IndustryToolDesktop.Converters
{
    public class PrireRaServerConnectionStateToUriConverter : OneWayValueConverter
    {
        /// <summary>
        /// Each image is created the first time its state is asked for, then the same instance is
        /// returned to every binding of every instance of this converter.
        /// </summary>
        private static BitmapImage _connectedImg = null;
        private static BitmapImage _disconnectedImg = null;
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool && (bool)value)
            {
                if (_connectedImg == null)
                {
                    _connectedImg = new BitmapImage(new Uri("Images/宇航服务器已连接.png", UriKind.RelativeOrAbsolute));
                }
                return _connectedImg;
            }
            else
            {
                if (_disconnectedImg == null)
                {
                    _disconnectedImg = new BitmapImage(new Uri("Images/宇航服务器已连接关闭.png", UriKind.RelativeOrAbsolute));
                }
                return _disconnectedImg;
            }
        }
    }
}
