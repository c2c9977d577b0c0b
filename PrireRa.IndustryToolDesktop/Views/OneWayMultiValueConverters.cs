/*
 * Holds three one-way multi-value converters that turn bound bool values into a Visibility. Each
 * converter falls back to a non-visible result when a value is not a bool, which can happen while
 * bindings are still unresolved. The take-off converter also checks for null and for fewer than
 * two values, and it returns Collapsed. The two record converters return Hidden, so the element
 * keeps its layout space.
 */
using System;
using System.Globalization;
using System.Windows;

namespace PrireRa.IndustryToolDesktop.Views  {
    public class TakeOffButtonVisilityConverter : OneWayMultiValueConverter
    {
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // The take-off element is visible only when it is neither flying nor flagged with bad
            // GPS. For example, (false, false) gives Visible, while (true, false) gives Collapsed.
            if(values != null && values.Length >= 2 && values[0] is bool && values[1] is bool)
            {
                var isInFlying = (bool)values[0];
                var isInGpsNotOk = (bool)values[1];
                if(!isInFlying && !isInGpsNotOk)
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }

            return Visibility.Collapsed;
        }
    }



    public class RecordEllipseVisilityConverter : OneWayMultiValueConverter
    {
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // The nested checks act as a logical AND: the value is Visible only when connected,
            // recording and in running mode are all true.
            if(values[0] is bool && values[1] is bool && values[2] is bool)
            {
                var isConnected = (bool)values[0];
                var isRecording = (bool)values[1];
                var isInRuningModel = (bool)values[2];

                if (isConnected)
                {
                    if (isRecording)
                    {
                        if (isInRuningModel)
                        {
                            return Visibility.Visible;
                        }
                    }
                }
                return Visibility.Hidden;
            }
            return Visibility.Hidden;
        }
    }


    public class RecordMarkerVisilityConverter : OneWayMultiValueConverter
    {
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if(values[0] is bool && values[1] is bool)
            {
                var isConnected = (bool)values[0];
                var isRecording = (bool)values[1];

                // Equals compares the parameter with the string "true", so a boolean true
                // parameter does not match. With "true", the marker shows when connected and not
                // recording. Otherwise it shows when connected and recording. Two markers bound
                // this way show exactly one of them while connected and neither while
                // disconnected.
                if(parameter?.Equals("true") == true)
                {
                    if(isConnected && isRecording == false)
                    {
                        return Visibility.Visible;
                    }
                    else
                    {
                        return Visibility.Hidden;
                    }
                }
                else
                {
                    if (isConnected)
                    {
                        if (isRecording)
                        {
                            return Visibility.Visible;
                        }
                    }
                    return Visibility.Hidden;
                }

               
            }
            return Visibility.Hidden;
        }
    }
}
