/*
 * Two converters compare a bound int step against an integer given as a string parameter. One
 * shows an element while the step has not passed the parameter, and the other yields true once the
 * step reaches it. A non-int value or a missing or unparsable parameter gives Hidden and false
 * respectively.
 */
using PrireRa.IndustryToolDesktop.Views;
using System;
using System.Globalization;
using System.Windows;

namespace PrireRa.IndustryToolDesktop.Converters
{
    class StepToVisibilityInverseConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            if (value is int curStep)
            {
                if (parameter is string strValue && int.TryParse(strValue, out int condStep))
                {
                    // For example, with parameter "3", steps 1 to 3 are visible and step 4 is
                    // hidden.
                    return curStep <= condStep ? Visibility.Visible : Visibility.Hidden;
                }
            }
            return Visibility.Hidden;
        }
    }

    class StepToTrueConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            if (value is int curStep)
            {
                if (parameter is string strValue && int.TryParse(strValue,out int condStep))
                {
                    // For example, with parameter "3", step 3 or higher gives true.
                    return curStep >= condStep;
                }
            }
            return false;
        }
    }
}
