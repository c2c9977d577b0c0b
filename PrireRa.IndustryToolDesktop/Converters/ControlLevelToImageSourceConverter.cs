/*
 * Chooses a status icon from an old and a new control level plus a location and a control key
 * name, following the same rules as the background converter. The Idle level gives
 * StrongControl.png. A drop gives NotControl.png. An unchanged level gives no image when the
 * location is "Initialtilze" or equals the key, ignoring case, and NotControl.png otherwise. A
 * rise gives AllowControl.png. Each bitmap is loaded from an application pack URI on first use and
 * kept in a static field shared by all instances.
 */
using System;
using PrireRa.Copter.ClientSdk.Model;
using System.Globalization;
using System.Windows.Media.Imaging;

using PrireRa.IndustryToolDesktop.Views;

namespace PrireRa.IndustryToolDesktop.Converters
{
    class ControlLevelToImageSourceConverter : OneWayMultiValueConverter
    {
        private static BitmapSource _notControlImgSrc;

        private static BitmapSource _allowControlImgSrc;

        private static BitmapSource _allowControlImgSrc2;

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Any mismatch in the count or the types of the four values returns null, so no icon
            // is shown.
            if (values.Length == 4 && values[0] is int && values[1] is int && values[2] is string && values[3] is string)
            {
                int origin = (int)values[0];
                int newValue = (int)values[1];
                string location = values[2] as string;
                string controlKeyName = values[3] as string;

                // E.g. origin 1 and newValue 4 gives 3, a rise, which selects AllowControl.png
                // unless newValue is Idle.
                int chaju = newValue - origin;

                // Idle wins over the difference, so it always maps to the StrongControl image even
                // after a drop.
                if (newValue == (int)OperationLevel.Idle)
                {
                    _allowControlImgSrc2 = _allowControlImgSrc2 ?? new BitmapImage(new Uri("pack://application:,,,/Resources/Bitmap/StrongControl.png", UriKind.RelativeOrAbsolute));
                    return _allowControlImgSrc2;
                }
                else if (chaju < 0)
                {
                    // The bitmap is loaded once and reused, so changes to the file on disk are not
                    // picked up while the application runs.
                    _notControlImgSrc = _notControlImgSrc ?? new BitmapImage(new Uri("pack://application:,,,/Resources/Bitmap/NotControl.png", UriKind.RelativeOrAbsolute));
                    return _notControlImgSrc;
                }
                else if (chaju == 0)
                {
                    if (location == "Initialtilze" || location?.ToUpper() == controlKeyName?.ToUpper())
                    {
                        return null;
                    }
                    else
                    {
                        // Shares the cached NotControl bitmap with the drop branch above.
                        _notControlImgSrc = _notControlImgSrc ?? new BitmapImage(new Uri("pack://application:,,,/Resources/Bitmap/NotControl.png", UriKind.RelativeOrAbsolute));
                        return _notControlImgSrc;
                    }
                }
                else
                {
                    _allowControlImgSrc = _allowControlImgSrc ?? new BitmapImage(new Uri("pack://application:,,,/Resources/Bitmap/AllowControl.png", UriKind.RelativeOrAbsolute));
                    return _allowControlImgSrc;
                }
            }
            return null;
        }
    }
}
