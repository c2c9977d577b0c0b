/*
 * Shows a byte count as kilobytes with one decimal place by dividing by 1024; for example, 1536
 * displays as 1.5KB.
 */
using System;
using System.Globalization;

namespace PrireRa.IndustryToolDesktop.Converters
{
    class BytesToKbConverter : Views.OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            UInt32 bytes = (UInt32)value;
            return string.Format("{0:N1}KB", (float)bytes /1024);
        }
    }
}
