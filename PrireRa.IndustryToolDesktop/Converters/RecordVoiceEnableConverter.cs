/*
 * Enables voice recording only when connected and not already recording, read from two bound
 * booleans; any other count or type of value disables it.
 */
using PrireRa.IndustryToolDesktop.Views;
using System;
using System.Globalization;

namespace PrireRa.IndustryToolDesktop.Converters
{
    public class RecordVoiceEnableConverter : OneWayMultiValueConverter
    {
        public override object Convert(object[] values, Type targetType, object parameter,
            CultureInfo culture)
        {
            if (values.Length == 2)
            {
                if (values[0] is bool isConnected && values[1] is bool isRecording)
                {
                    // For example, connected and idle gives true, while connected and recording
                    // gives false.
                    return isConnected && !isRecording;
                }
            }
            return false;
        }
    }
}
