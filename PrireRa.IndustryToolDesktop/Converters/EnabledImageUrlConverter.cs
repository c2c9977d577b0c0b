/*
 * Passes an image URL through only when both connection flags are true, and returns null
 * otherwise, so no image is shown.
 */
using System;
using System.Globalization;

using PrireRa.IndustryToolDesktop.Views;

namespace PrireRa.IndustryToolDesktop.Converters
{
    public class EnabledImageUrlConverter : OneWayMultiValueConverter
    {
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Length == 3)
            {
                // A null URL is accepted, so with both flags true the result is still null.
                if (values[0] is string || values[0] == null)
                {
                    if (values[1] is bool && values[2] is bool)
                    {
                        var imgUrl = values[0] as string;
                        bool isConnected = (bool)values[1];
                        bool isThisConencted = (bool)values[2];
                        // Both flags must be true; one connected flag alone is not enough to show
                        // the image.
                        if (isConnected && isThisConencted)
                        {
                            return imgUrl;
                        }
                        else
                        {
                            return null;
                        }
                    }
                }   
            }
            // A wrong value count or non-bool flags also yields null.
            return null;
        }
    }
}
