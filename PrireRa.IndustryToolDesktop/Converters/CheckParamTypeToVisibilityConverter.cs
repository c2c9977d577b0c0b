/*
 * Shows an element only when the bound CheckParamType's name appears in the pipe-separated list
 * passed as the converter parameter. Otherwise the element is collapsed.
 */
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.Views;
using System;
using System.Globalization;
using System.Linq;
using System.Windows;

namespace PrireRa.IndustryToolDesktop.Converters
{
    public class CheckParamTypeToVisibilityConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is CheckParamType && parameter is string)
            {
                var commandType = (CheckParamType)value;
                // A parameter such as "A|B" splits into names. The match against the value's name
                // is exact and case-sensitive, and spaces are not trimmed.
                var strings = parameter.ToString().Split('|');
                string commStr = commandType.ToString();
                var s = strings.Any(x => x == commStr);
                return s ? Visibility.Visible : Visibility.Collapsed;
            }

            // A value that is not a CheckParamType, or a parameter that is not a string, collapses
            // the element.
            return Visibility.Collapsed;
        }
    }
}
