/*
 * Generic base that reports whether a value of type T matches any entry in a '|'-separated string
 * parameter, comparing the value's ToString with each entry. The constructor's valueIfFalse is
 * returned only when the value is not a T or the parameter is not a string. A valid value that
 * matches no entry returns false.
 */
using System;
using System.Globalization;
using System.Linq;

using PrireRa.IndustryToolDesktop.Views;

namespace PrireRa.IndustryToolDesktop.Converters
{
    public class EnumToBooleanConverterBase<T> : OneWayValueConverter
    {
        private readonly bool _valueIfFalse;

        public EnumToBooleanConverterBase(bool valueIfFalse = false)
        {
            _valueIfFalse = valueIfFalse;
        }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is T)
            {
                T commValue = (T)value;
                var paramStr = parameter as string;

                if (paramStr != null)
                {
                    // E.g. parameter "A|B" splits into "A" and "B"; a value whose ToString is "B"
                    // gives true.
                    var paramArray = paramStr.Split(new char[] { '|' });
                    var commStr = commValue.ToString();
                    // The match is exact and case-sensitive, so "b" does not match "B" and entries
                    // padded with spaces never match.
                    return paramArray.Any(x => x == commStr);
                }
            }
            return _valueIfFalse;
        }
    }
}
