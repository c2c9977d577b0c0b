/*
 * Inverse of the '|'-list visibility test for flight action types: the element is collapsed when
 * the type's name is listed in the parameter and visible otherwise.
 */
using PrireRa.CommercialServices.Models;
using PrireRa.IndustryToolDesktop.Views;
using System;
using System.Linq;
using System.Windows;

namespace PrireRa.IndustryToolDesktop.Converters
{
    /// <summary>
    /// 任务动作计数器控件中间的加号转换显示器
    /// </summary>
    class ActionTypeCounterToVisibilityConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is FlightActionType && parameter is string)
            {
                FlightActionType type = (FlightActionType)value;
                var pars = parameter.ToString().Split(new char[] { '|' });
                var commStr = type.ToString();
                return pars.Contains(commStr) ? Visibility.Collapsed : Visibility.Visible;
            }

            // Wrong input types collapse the element as well, so both a listed type and bad input
            // hide it.
            return Visibility.Collapsed;
        }
    }
}
