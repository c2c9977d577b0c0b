/*
 * Picks the parameter-setting view to show from two bound values, the ApType and the
 * PrireRaCopterType. Rtk2 paired with one of eight listed copter types yields a
 * DroneParamSettingView. APV410 yields a VTOLParamSettingView for EVTOL and a
 * FixedWindParamSettingView for every other copter type. Any other combination, or input that is
 * not exactly these two typed values, yields null, so nothing is shown.
 */
using System;
using System.Globalization;

using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.Views;

namespace PrireRa.IndustryToolDesktop.Converters
{
    /// <summary>
    /// 根据飞控类型和飞机类型，联合判断参数设置界面
    /// </summary>
    class ApTypeAndCopterTypeToParamSettingViewConverter : OneWayMultiValueConverter
    {
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Both values must be present and correctly typed; a null or unset binding fails the
            // type checks and falls through to null.
            if (values.Length == 2 && values[0] is ApType && values[1] is PrireRaCopterType)
            {
                var apType = (ApType)values[0];
                var copterType = (PrireRaCopterType)values[1];
                if (apType == ApType.Rtk2)
                {
                    if (copterType == PrireRaCopterType.PRIRERA184 || copterType == PrireRaCopterType.EHANGNX || copterType == PrireRaCopterType.PRIRERA216
                        || copterType == PrireRaCopterType.X8_UNKNOWN || copterType == PrireRaCopterType.PRIRERA184Pro
                        || copterType == PrireRaCopterType.PRIRERA216_PRO || copterType == PrireRaCopterType.X8_UNKNOWN_PRO
                        || copterType == PrireRaCopterType.PRIRERA216_X8_UNKNOWN_TEST)
                    {
                        // A new view instance is built on every conversion, so any state held by
                        // the previous view is dropped whenever either input changes.
                        return new DroneParamSettingView();
                    }
                }
                // An Rtk2 value with an unlisted copter type also reaches this check and fails it,
                // so that pair ends in null.
                if (apType == ApType.APV410)
                {
                    if (copterType == PrireRaCopterType.EVTOL)
                    {
                        return new VTOLParamSettingView();
                    }
                    else
                    {
                        return new FixedWindParamSettingView();
                    }
                }
            }
            return null;
        }
    }
}
