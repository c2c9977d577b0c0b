/*
 * Maps a flight action type to a list index and back, using the enum's underlying integer value as
 * the index in both directions.
 */
using PrireRa.CommercialServices.Models;
using System.Windows;
using System.Windows.Controls;
using PrireRa.IndustryToolDesktop.Views;

namespace PrireRa.IndustryToolDesktop.Converters
{
    /// <summary>
    /// 任务动作类型转换为该类型在可使用动作类型列表中的位置的转换器
    /// </summary>
    public class ActionTypeToIndexConverter : OneWayValueConverter
    {
        public override object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A member whose numeric value is 3 yields index 3, the fourth item in the list.
            return (int)(FlightActionType)value;
        }

        public override object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (FlightActionType)value;
        }
    }
}
