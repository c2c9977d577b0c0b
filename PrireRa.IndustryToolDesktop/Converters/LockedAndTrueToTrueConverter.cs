/*
 * Yields true only when the first of two bound booleans, the lock flag, is false and the second is
 * true; any other count or type of value gives false.
 */
using PrireRa.IndustryToolDesktop.Views;
using System;
using System.Globalization;

namespace PrireRa.IndustryToolDesktop.Converters
{
    class LockedAndTrueToTrueConverter : OneWayMultiValueConverter
    {
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Length == 2)
            {
                if (values[0] is bool isLocked  && values[1] is bool val)
                {
                    return !isLocked && val;
                }
            }
            return false;
        }
    }
}
