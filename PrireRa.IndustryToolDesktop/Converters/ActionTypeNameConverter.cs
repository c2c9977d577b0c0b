/*
 * Turns a flight action type into localized text by using the enum member's name as the resource
 * key; wrong shapes give an empty string.
 */
using PrireRa.CommercialServices.Models;
using PrireRa.IndustryToolDesktop.Views;
using System;
using System.Globalization;

namespace PrireRa.IndustryToolDesktop.Converters
{
    public class ActionTypeNameConverter : OneWayMultiValueConverter
    {
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Length == 2 && values[0] is FlightActionType)
            {
                // The second value must be a string or null, but it is never read.
                if (values[1] is string || values[1] == null)
                {
                    return App.LangMgr.GetResource($"{values[0]}");
                }
            }
            return string.Empty;
        }
    }
}
