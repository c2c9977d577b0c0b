/*
 * Hides the image when both bound strings are present and equal, and shows it when they differ.
 * When the first value is null it also shows the image. Other input, and any exception such as
 * indexing an empty array, ends in Hidden.
 */
using System;
using System.Globalization;
using System.Windows;

using PrireRa.IndustryToolDesktop.Views;

namespace PrireRa.IndustryToolDesktop.Converters
{
    class IsConnectedServerToHideImageUrlConverter : OneWayMultiValueConverter
    {
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (values.Length == 2)
                {
                    var value01 = values[0] as string;
                    if (value01 != null)
                    {
                        var value02 = values[1] as string;
                        if (value02 != null)
                        {
                            return value01 == value02 ? Visibility.Hidden : Visibility.Visible;
                        }
                    }
                }
                // Reached when the count is not two, or when the second value is not a string; a
                // null first value then forces Visible.
                if (values[0] == null)
                {
                    return Visibility.Visible;
                }
            }
            catch { }

            return Visibility.Hidden;
        }
    }
}
