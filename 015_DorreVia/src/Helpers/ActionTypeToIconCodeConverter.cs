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

            if (!(value is FlightActionType))
            {
                return iconCode;
            }
            switch ((FlightActionType) value)
            {
                case FlightActionType.指令飞行:
                case FlightActionType.指令飞行_点:
                    iconCode = fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(89528);
                    break;
                case FlightActionType.指令飞行_速度:
                    iconCode = fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(89534);
                    break;
                case FlightActionType.指令飞行_返航:
                    iconCode = fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(89548);
                    break;
                case FlightActionType.指令飞行_定高:
                    iconCode = fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(89562);
                    break;
                case FlightActionType.指令飞行_定高点:
                    iconCode = fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(89578);
                    break;
                case FlightActionType.指令飞行_降落:
                    iconCode = fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(89592);
                    break;
                case FlightActionType.指令飞行_俯视:
                    iconCode = fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(89606);
                    break;
                case FlightActionType.指令飞行_优化:
                    iconCode = fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(89616);
                    break;
                case FlightActionType.校准复位:
                    iconCode = fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(89626);
                    break;
                case FlightActionType.校准转动:
                    iconCode = fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(89656);
                    break;
                case FlightActionType.校准移动:
                    iconCode = fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(89688);
                    break;
                case FlightActionType.吊装挂钩:
                    iconCode = fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(89722);
                    break;
                default:
                    break;
            }
            return iconCode;
        }
    }
}
