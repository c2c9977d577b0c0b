/*
 * Shows an element only when the bound load-control view model's runtime class name is listed in
 * the pipe-separated string parameter; every other case hides it.
 */
using PrireRa.IndustryToolDesktop.ViewModel;
using PrireRa.IndustryToolDesktop.Views;
using System;
using System.Globalization;
using System.Linq;
using System.Windows;

namespace PrireRa.IndustryToolDesktop.Converters
{
    class LoadTypeToVisibilityConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is LoadControlViewModelBase loadControl)
            {
                if (parameter is string strparameter)
                {
                    // The short name is the text after the last dot of the full type name, e.g.
                    // A.B.C gives C, and Contains compares it case-sensitively.
                    var shortName = loadControl.GetType().ToString().Split('.').Last();
                    if (strparameter.Split('|').Contains(shortName))
                    {
                        return Visibility.Visible;
                    }
                }
            }
            return Visibility.Hidden;
        }
    }
}
