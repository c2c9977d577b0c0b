/*
 * Shows an element only when the playback state's enum name exactly equals the string parameter.
 * Unlike the multi-name converters, this one does not split on '|', so a parameter such as "A|B"
 * matches neither A nor B. A non-string parameter or another value type gives Hidden.
 */
using System;
using System.Globalization;
using System.Windows;
using PrireRa.IndustryToolDesktop.Managers;
using PrireRa.IndustryToolDesktop.Views;

namespace PrireRa.IndustryToolDesktop.Converters
{
    public class PlaybackStateToVisibilityConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is PlaybackPlayState && parameter is string)
            {
                var playbackState = (PlaybackPlayState)value;
                var paramStr = parameter.ToString();
                var commStr = playbackState.ToString();

                if (paramStr == commStr)
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Hidden;
                }
            }
            else
            {
                return Visibility.Hidden;
            }
        }
    }
}
