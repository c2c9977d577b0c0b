/*
 * Builds a relative image URI for a flight action type by inserting the enum member's name into a
 * fixed file-name pattern under ./Resources, so each action type needs a matching PNG file.
 */
using PrireRa.CommercialServices.Models;
using PrireRa.IndustryToolDesktop.Views;
using System;

namespace PrireRa.IndustryToolDesktop.Converters
{
    /// <summary>
    /// 任务动作类型转换未压缩动作图片的URI
    /// </summary>
    public class ActionTypeToImageUriConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var actionType = (FlightActionType)value;
            return new Uri($"./Resources/ctrl_missioneditor_flightmode{actionType}.png", UriKind.RelativeOrAbsolute);
        }
    }
}
