/*
 * Shows or hides an element by the item count of a bound IList, with the rule chosen by the
 * parameter; a null parameter always hides it.
 */
using System;
using System.Collections;
using System.Windows;
using PrireRa.IndustryToolDesktop.Views;

namespace PrireRa.IndustryToolDesktop.Converters
{
    public class IListCountToVisibilityConverter : OneWayValueConverter
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (parameter == null)
            {
                return Visibility.Hidden;
            }

            string strIn = parameter.ToString();
            if (value is IList)
            {
                var ilist = value as IList;

                // 传入整数，如果1返回Visible，如果0范围Hidden,如果2可以继续大于2返回Visible
                if (Int32.TryParse(strIn, out var intV))
                {
                    // Parameter 0 shows only an empty list and 1 only a one-item list. A negative
                    // number never matches a count. Any number of 2 or more means at least two
                    // items, so "5" with 3 items shows.
                    if (intV <= 1)
                    {
                        return ilist.Count == intV ? Visibility.Visible : Visibility.Hidden;
                    }
                    else
                    {
                        return ilist.Count >= 2 ? Visibility.Visible : Visibility.Hidden;
                    }
                }
                else
                {

                    // 传入 moreZero 返回大于0的
                    if (strIn == "moreZero")
                    {

                        return ilist.Count > 0 ? Visibility.Visible : Visibility.Hidden;
                    }
                    return Visibility.Hidden;
                }
            }

            // A value that is not an IList, including null, shows only when the parameter is "1".
            return strIn == "1" ? Visibility.Visible : Visibility.Hidden;
        }
    }
}
