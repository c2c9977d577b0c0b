/*
 * Converts a survey start position to its underlying int and back, which allows two-way binding. A
 * non-enum value converts to 0, and a non-int in ConvertBack falls back to TopRight.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using PrireRa.IndustryToolDesktop.Helpers;

namespace PrireRa.IndustryToolDesktop.Converters
{
    public class StartPositionToIntConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is SurveyHelper.StartPosition)
            {
                var start = (SurveyHelper.StartPosition)value;
                return (int)start;
            }
            return 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is int)
            {
                var num = (int)value;
                // Any int is cast, so a number outside the declared positions produces an enum
                // value with no name.
                return (SurveyHelper.StartPosition)num;
            }
            return SurveyHelper.StartPosition.TopRight;
        }
    }
}
