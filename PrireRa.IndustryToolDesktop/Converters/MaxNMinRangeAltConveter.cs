/*
 * Shows a float altitude, the first of three bound floats, as text rounded to two decimals. Going
 * back, typed text is parsed into the first source only.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace PrireRa.IndustryToolDesktop.Converters
{
    class MaxNMinRangeAltConveter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Length == 3)
            {
                if (values[0] is float val && values[1] is float  maxAlt && values[2] is float minAlt)
                {
                    // Math.Round widens the float to double, e.g. 3.14159f becomes "3.14",
                    // formatted in the current culture.
                    return Math.Round(val, 2).ToString();
                }
            }
            return "0";
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            if (value is string strValue && float.TryParse(strValue, out float val))
            {
                // Only the first slot carries the parsed value; text that fails float.TryParse
                // yields three nulls.
                return new object[] { val, null, null };
            }
            return new object[3] { null, null, null };
        }
    }
}
