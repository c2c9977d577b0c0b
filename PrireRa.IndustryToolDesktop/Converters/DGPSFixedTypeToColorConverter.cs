/*
 * Picks a brush for a GPS fix indicator from five bound values: two fix types, a horizontal and a
 * vertical accuracy, and an int source type. The source type decides which fix type and which
 * accuracy are read. A 2D or 3D fix then gets dgpsColor when that accuracy is at most 0.06, and
 * silver otherwise. Any other fix type, value count or value type gives transparent.
 */
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Views;
using System;
using System.Globalization;
using System.Windows.Media;

namespace PrireRa.IndustryToolDesktop.Converters
{
    public class DGPSFixedTypeToColorConverter : OneWayMultiValueConverter
    {
        /// <summary>
        /// Static, so every call and instance returns this same brush object.
        /// </summary>
        private static readonly SolidColorBrush dgpsColor = new SolidColorBrush(Color.FromRgb(0,126,255));
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Length == 5)
            {
                if (values[0] is GpsFixType gpsType1  
                    && values[1] is GpsFixType gpsType2 && values[2] is float hAccuracy && 
                    values[3] is float vAccuracy && values[4] is int sourceType)
                {
                    // A MESP source reads the second fix type and the vertical accuracy, and any
                    // other source reads the first and the horizontal; e.g. MESP, Fix3D and
                    // vAccuracy 0.05 give dgpsColor, while 0.08 gives silver.
                    GpsFixType gtype = sourceType == (int)GPSSourceType.MESP ? gpsType2 : gpsType1;
                    float accuracy = sourceType == (int)GPSSourceType.MESP ? vAccuracy : hAccuracy;
                    switch (gtype)
                    {
                        case GpsFixType.Fix2D:
                        case GpsFixType.Fix3D:
                            if (accuracy<=0.06f)
                            {
                                return dgpsColor;
                            }
                            else
                            {
                                return Brushes.Silver;
                            }
                    }
                }
            }
            return Brushes.Transparent;
        }
    }
}
