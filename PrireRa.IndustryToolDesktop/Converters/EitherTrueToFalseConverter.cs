/*
 * Returns false if any bound value is a true bool, and true otherwise. Non-bool values are
 * skipped, and an empty array gives true.
 */
using PrireRa.IndustryToolDesktop.Views;
using System;
using System.Globalization;

namespace PrireRa.IndustryToolDesktop.Converters
{
    internal class EitherTrueToFalseConverter : OneWayMultiValueConverter
    {
        public override object Convert(object[] values, Type targetType,
              object parameter, CultureInfo culture)
        {
            foreach (var item in values)
            {
                if (item is bool && (bool)item)
                    return false;
            }
            return true;
        }

    }
}
