/*
 * Two converters turn a ParamModel's raw MinValue or MaxValue into its display scale, chosen by
 * the parameter's Name. The FollowMe speed, the four Video speeds and ExplorerMaxSpeed are divided
 * by 100. ExplorerMaxHori and ExplorerMaxVert are divided by 100 and then multiplied by 3.6. Other
 * names pass through. Both round to two decimals and return a float, and their switch tables are
 * identical, so any scaling change must be made in both.
 */
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.Views;
using System;

namespace PrireRa.IndustryToolDesktop.Converters
{
    class ParamModelToMinValueConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The as-cast below cannot return null, because the type test has already passed.
            if (value is ParamModel)
            {
                ParamModel param = value as ParamModel;
                var name = param.Name;

                float minValue = param.MinValue;
                float returnValue = minValue;
                switch (param.Name)
                {
                    case "PrireRaCopterParamFollowMeModeAngle":
                        returnValue = minValue;
                        break;
                    case "PrireRaCopterParamFollowMeSpeed":
                        returnValue = minValue / 100f;
                        break;
                    case "PrireRaCopterParamVideoHorSpeed":
                    case "PrireRaCopterParamVideoVerSpeed":
                    case "PrireRaCopterParamVideoDownSpeed":
                    case "PrireRaCopterParamVideoYawSpeed":
                        returnValue = (minValue) / 100f;
                        break;
                    case "PrireRaCopterParamExplorerMaxSpeed":
                        returnValue = (minValue) / 100f;
                        break;
                    case "PrireRaCopterParamExplorerMaxHori":
                    case "PrireRaCopterParamExplorerMaxVert":
                        // For example, raw 1000 gives 10 and then 36.
                        returnValue = (minValue / 100f) * 3.6f;
                        break;
                    default:
                        returnValue = minValue;
                        break;
                }
                // Rounds by formatting with two decimals and parsing back, e.g. 1.234 gives "1.23"
                // and then 1.23f. Both calls use the current culture, so decimal separators match.
                return float.Parse(returnValue.ToString("F2"));
            }
            // Non-ParamModel input returns an empty string instead of a number.
            return "";

        }
    }
    /// <summary>
    /// Mirror of the minimum converter that reads MaxValue instead.
    /// </summary>
    class ParamModelToMaxValueConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is ParamModel)
            {
                ParamModel param = value as ParamModel;
                var name = param.Name;

                // The local named minValue holds the parameter's MaxValue here.
                float minValue = param.MaxValue;
                float returnValue = minValue;
                switch (name)
                {
                    case "PrireRaCopterParamFollowMeModeAngle":
                        returnValue = minValue;
                        break;
                    case "PrireRaCopterParamFollowMeSpeed":
                        returnValue = minValue / 100f;
                        break;
                    case "PrireRaCopterParamVideoHorSpeed":
                    case "PrireRaCopterParamVideoVerSpeed":
                    case "PrireRaCopterParamVideoDownSpeed":
                    case "PrireRaCopterParamVideoYawSpeed":
                        returnValue = (minValue) / 100f;
                        break;
                    case "PrireRaCopterParamExplorerMaxSpeed":
                        returnValue = (minValue) / 100f;
                        break;
                    case "PrireRaCopterParamExplorerMaxHori":
                    case "PrireRaCopterParamExplorerMaxVert":
                        returnValue = (minValue / 100f) * 3.6f;
                        break;
                    default:
                        returnValue = minValue;
                        break;
                }
                return float.Parse(returnValue.ToString("F2"));
            }
            return "";

        }
    }
}
