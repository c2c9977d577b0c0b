/*
 * Builds a shooting-status text from four bound values: two float states, an optional string and a
 * bool. The bool picks which state is checked. A zero state gives one localized text and any other
 * value gives the other. Bad input or a failed lookup gives an empty string.
 */
using System;
using System.Globalization;
using System.Windows.Media.Effects;
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Views;

namespace PrireRa.IndustryToolDesktop.Converters
{
    /// <summary> 自动航拍状态转字符串转换器 </summary>
    public class AutoVideoStateToStringConverter : OneWayMultiValueConverter
    {
        public override object Convert(object[] value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value.Length == 4 && value[0] is float && value[1] is float
                && (value[2] is string || value[2] == null) && value[3] is bool)
            {
                float taskState = (float)value[0];
                float photoState = (float)value[1];
                bool isVideo = (bool)value[3];

                try
                {
                    // Example: with isVideo true, photoState 0 and taskState 3, only photoState is
                    // compared, so the first text is returned.
                    if ((isVideo ? photoState : taskState) == 0)
                        return App.LangMgr.GetResource("IT0112");//未在拍摄
                    else
                        return App.LangMgr.GetResource("IT0113"); //正在拍摄
                }
                catch (Exception)
                {

                }
            }

            return string.Empty; 
        }
    }
}
