/*
 * Formats one latitude or longitude value in the bound format, adding a hemisphere letter chosen
 * by the parameter "Lat" or "Lng".
 */
using System;
using PrireRa.IndustryToolDesktop.ViewModel;
using PrireRa.IndustryToolDesktop.Views;

namespace PrireRa.IndustryToolDesktop.Converters
{
    public class LatOrLngFormatShowConverter : OneWayMultiValueConverter
    {
        /// <summary>
        /// 1、经纬度2种格式和度分秒3种格式的格式化
        /// 2、根据Lat和Lng的值判断，符号“+”或“-”的应用
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override object Convert(object[] value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value.Length == 2 && value[0] is double && value[1] is PrireRa.IndustryToolDesktop.ViewModel.LatlngFormatType)
            {
                var isLat = parameter?.ToString();
                var latOrLngValue = (double)value[0];
                var latOrLngFormatTyle = (PrireRa.IndustryToolDesktop.ViewModel.LatlngFormatType)value[1];

                var directionStr = string.Empty;
                // Positive longitudes get E and negative ones W; positive latitudes get N and
                // negative ones S. Zero, or a parameter other than "Lat" or "Lng", gets no letter.
                if (isLat == "Lng")
                {
                    if (latOrLngValue > 0) directionStr = "E";
                    else if (latOrLngValue < 0) directionStr = "W";
                }
                else if (isLat == "Lat")
                {
                    if (latOrLngValue > 0) directionStr = "N";
                    else if (latOrLngValue < 0) directionStr = "S";
                    else directionStr = string.Empty;
                }
                // D shows the absolute value with the letter. Any format other than D or DMS falls
                // through to the plain signed value with no letter.
                if (latOrLngFormatTyle == LatlngFormatType.D)
                {

                    return $"{Math.Abs(latOrLngValue)}{directionStr}";
                }
                else if (latOrLngFormatTyle == PrireRa.IndustryToolDesktop.ViewModel.LatlngFormatType.DMS)
                {
                    // Degrees, minutes and seconds come from the fractional parts: -122.5 as Lng
                    // gives du = 122, temp1 = 0.5 * 60 = 30, fen = 30, miao = 0, and
                    // "122°30'0''W". Seconds are not rounded.
                    var du = (int)Math.Abs(latOrLngValue);
                    var temp1 = (Math.Abs(latOrLngValue) - du) * 60;
                    var fen = (int)temp1;
                    var miao = (temp1 - fen) * 60;
                    return $"{du}°{fen}'{miao}''{directionStr}"; ;
                }
                else
                {
                    return latOrLngValue.ToString();
                }
            }
            return string.Empty;
        }
    }
}
