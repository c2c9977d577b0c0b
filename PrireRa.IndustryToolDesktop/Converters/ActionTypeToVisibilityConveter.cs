/*
 * Shows an element only when the bound flight action type is one of the names listed in the
 * converter parameter, separated by '|'; any other input collapses it.
 */
using PrireRa.CommercialServices.Models;
using PrireRa.IndustryToolDesktop.Views;
using System;
using System.Linq;
using System.Windows;

namespace PrireRa.IndustryToolDesktop.Converters
{
    /// <summary>
    /// 任务动作类型转换显示器，无该类型动作跳过
    /// </summary>
    public class ActionTypeToVisibilityConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is FlightActionType && parameter is string)
            {
                FlightActionType type = (FlightActionType)value;
                var pars = parameter.ToString().Split(new char[] { '|' });
                var commStr = type.ToString();
                // Matching is exact and case-sensitive against the enum member's name: parameter
                // "A|B" shows types A and B and collapses all others.
                return pars.Any(x => x == commStr) ? Visibility.Visible : Visibility.Collapsed;
            }

            return Visibility.Collapsed;
        }
    }
}
