/*
 * Accepts a bound value as a register code only when it is a string of exactly 32 characters. The
 * characters themselves are not checked. Non-strings, null and any other length give false.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace PrireRa.IndustryToolDesktop.Converters
{
    public class IsRegisterCodeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is string)
            {
                var strCode = value as string;
                if (!string.IsNullOrEmpty(strCode) && strCode.Length == 32)
                {
                    return true;
                }
            }

            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new InvalidOperationException();
        }
    }
}
