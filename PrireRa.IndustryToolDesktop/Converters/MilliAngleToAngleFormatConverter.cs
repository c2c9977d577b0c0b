/*
 * Divides a float angle value by 100 for display, e.g. 4550 becomes 45.5.
 */
using System;
using PrireRa.IndustryToolDesktop.Views;

namespace PrireRa.IndustryToolDesktop.Converters
{
    class MilliAngleToAngleFormatConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is float)
            {
                float angle = (float)value;//如果把value转成int，是获取不到数据的。
                return angle / 100f;
            }
            // Non-float input, including a boxed int, yields the int 0 rather than a float.
            return 0;
           
        }
    }
}
