/*
 * Produces the identifier to show for a copter: the copter ID when it is a non-empty string,
 * otherwise the first pipe-separated field of the connection parameter string.
 */
using PrireRa.IndustryToolDesktop.Views;
using System;
using System.Globalization;
using System.Linq;

namespace PrireRa.IndustryToolDesktop.Converters
{
    public class RequestCopterIDOrConnectParamConverter : OneWayMultiValueConverter
    {
        public override object Convert(object[] values, Type targetType, object parameter,
            CultureInfo culture)
        {
            if (values.Length == 2)
            {
                // The as-casts turn non-string values into null, so a non-string ID falls through
                // to the parameter.
                var copterId = values[0] as string;
                var ehCopterParam = values[1] as string;
                if (!string.IsNullOrEmpty(copterId))
                {
                    return copterId;
                }
                else
                {
                    // For example, "A|B" gives "A"; a null parameter gives null, and an empty one
                    // gives an empty string.
                    return ehCopterParam?.Split('|').FirstOrDefault();
                }
            }
            return null;
        }
    }
}
