/*
 * Shows an element when the bound value is not null and collapses it when the value is null, which
 * frees its layout space; the parameter "reverse" swaps the two results.
 */
using System;
using System.Windows;
using PrireRa.IndustryToolDesktop.Views;

namespace PrireRa.IndustryToolDesktop.Converters
{
    public class ObjectToVisibilityConverter : OneWayValueConverter
    {
        /// <summary>
        /// Visibility转换，需要主动置空
        ///  value != null 返回Visibility.Visible, value == null 返回Visibility.Collapsed
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            // Equals on a string parameter compares its content. A null parameter makes the test
            // null, which is not true, so the normal mapping applies.
            if (parameter?.Equals("reverse") == true)
            {
                return value != null ? Visibility.Collapsed : Visibility.Visible;
            }
            return value != null ? Visibility.Visible : Visibility.Collapsed;
        }

    }
}
