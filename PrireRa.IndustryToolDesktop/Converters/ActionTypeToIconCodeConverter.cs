/*
 * Maps a FlightActionType value to a short text code for one-way bindings. Input that is not a
 * FlightActionType, and any action type with no case below, yields an empty string.
 */
using System;
using System.Globalization;
using PrireRa.CommercialServices.Models;
using PrireRa.IndustryToolDesktop.Views;

namespace PrireRa.IndustryToolDesktop.Converters
{
    public class ActionTypeToIconCodeConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var iconCode = string.Empty;

            // Non-enum input, including null, returns the empty string before the cast below could
            // throw.
            if (!(value is FlightActionType))
            {
                return iconCode;
            }
            switch ((FlightActionType) value)
            {
                // The plain command action and its point variant share one code. Every other
                // listed action type gets its own code.
                case FlightActionType.指令飞行:
                case FlightActionType.指令飞行_点:
                    iconCode = "指令";
                    break;
                case FlightActionType.指令飞行_速度:
                    iconCode = "速度";
                    break;
                case FlightActionType.指令飞行_返航:
                    iconCode = "返航";
                    break;
                case FlightActionType.指令飞行_定高:
                    iconCode = "定高";
                    break;
                case FlightActionType.指令飞行_定高点:
                    iconCode = "定高点";
                    break;
                case FlightActionType.指令飞行_降落:
                    iconCode = "降落";
                    break;
                case FlightActionType.指令飞行_俯视:
                    iconCode = "俯视";
                    break;
                case FlightActionType.指令飞行_优化:
                    iconCode = "优化";
                    break;
                case FlightActionType.校准复位:
                    iconCode = "复位";
                    break;
                case FlightActionType.校准转动:
                    iconCode = "转动";
                    break;
                case FlightActionType.校准移动:
                    iconCode = "移动";
                    break;
                case FlightActionType.吊装挂钩:
                    iconCode = "挂钩";
                    break;
                // Unlisted action types fall through with iconCode still empty, so the caller
                // receives an empty code for them.
                default:
                    break;
            }
            return iconCode;
        }
    }
}
