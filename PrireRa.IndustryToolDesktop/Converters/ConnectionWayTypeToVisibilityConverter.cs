/*
 * Shows an element only when the bound connection type is named in a pipe-separated list passed as
 * the converter parameter, otherwise hides it.
 */
using PrireRa.IndustryToolDesktop.ViewModel;
using System;
using System.Linq;
using System.Windows;

namespace PrireRa.IndustryToolDesktop.Converters
{
    public class ConnectionWayTypeToVisibilityConverter : Views.OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is ConnectTypeSelections && parameter is string)
            {
                ConnectTypeSelections connType = (ConnectTypeSelections)value;
                string strCommulist = parameter.ToString();
                string[] commulist = strCommulist.Split('|');

                string commStr = connType.ToString();

                // Matching is exact and case-sensitive on the enum name: with "A|B", value A gives
                // Visible and AB gives Hidden; Hidden still keeps layout space.
                bool visibility = commulist.Any(x => x == commStr);
                return visibility ? Visibility.Visible : Visibility.Hidden;
            }
            return Visibility.Hidden;
        }
    }
}
