/*
 * Decides whether the element is shown from the copter type and a support flag. EH184 is shown
 * whatever the flag says. The three EH216_BAT variants and UD10 are shown only when the flag is
 * true. Every other type, or wrongly typed input, is Hidden.
 */
using System;
using System.Globalization;
using System.Windows;
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Views;

namespace PrireRa.IndustryToolDesktop.Converters
{
    public class IsSupportedGuidedPauseToVisibilityConverter : OneWayMultiValueConverter
    {
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Length == 2)
            {
                if (values[0] is PrireRaCopterType && values[1] is bool)
                {
                    var currentCopterType = (PrireRaCopterType)values[0];
                    var supportGuidedPause = (bool)values[1];

                    // new join eh216_bat_u 2022-03-09
                    if (!(currentCopterType == PrireRaCopterType.EH184 || ((currentCopterType == PrireRaCopterType.EH216_BAT || currentCopterType == PrireRaCopterType.EH216_BAT_Q || currentCopterType == PrireRaCopterType.EH216_BAT_U || currentCopterType == PrireRaCopterType.UD10) && supportGuidedPause)))
                    {
                        return Visibility.Hidden;
                    }
                    else
                    {
                        // Example: EH184 with false is Visible, while UD10 with false is Hidden.
                        return Visibility.Visible;
                    }
                }
            }

            return Visibility.Hidden;
        }
    }
}
