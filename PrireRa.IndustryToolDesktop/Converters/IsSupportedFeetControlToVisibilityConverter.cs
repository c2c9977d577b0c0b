/*
 * Shows the element only for the three EH216_BAT copter variants, and only when the second bound
 * bool is true. Exactly two correctly typed values are required; otherwise the element is Hidden.
 */
using System;
using System.Globalization;
using System.Windows;
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Views;

namespace PrireRa.IndustryToolDesktop.Converters
{
    public class IsSupportedFeetControlToVisibilityConverter : OneWayMultiValueConverter
    {
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Length == 2)
            {
                if (values[0] is PrireRaCopterType && values[1] is bool)
                {
                    var currentCopterType = (PrireRaCopterType)values[0];
                    var supportGuidedPause = (bool)values[1];

                    // Example: EH216_BAT_Q with true gives Visible, while EH216_BAT_Q with false
                    // or EH184 with true gives Hidden.
                    if ((currentCopterType == PrireRaCopterType.EH216_BAT || currentCopterType == PrireRaCopterType.EH216_BAT_Q || currentCopterType == PrireRaCopterType.EH216_BAT_U) && supportGuidedPause)
                    {
                        return Visibility.Visible;
                    }
                }
            }

            return Visibility.Hidden;
        }
    }
}
