/*
 * Visible only when the first value is an EasyMultiPointSimpleActionViewModel and the bool flag is
 * false; a true flag, another view model or a wrong value count gives Hidden.
 */
using System;
using System.Globalization;
using System.Windows;

using PrireRa.IndustryToolDesktop.ViewModel;
using PrireRa.IndustryToolDesktop.Views;

namespace PrireRa.IndustryToolDesktop.Converters
{
    class IsEasyMultiPointViewModelVisibilityConverter : OneWayMultiValueConverter
    {
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Length == 2 && values[0] is EasyMultiPointSimpleActionViewModel && values[1] is bool)
            {
                var value = (bool)values[1];
                return value == false ? Visibility.Visible : Visibility.Hidden;
            }

            return Visibility.Hidden;
        }
    }
}
