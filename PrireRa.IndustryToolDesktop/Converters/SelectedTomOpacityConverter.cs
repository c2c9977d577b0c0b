/*
 * Maps a bound bool to an opacity: true gives full opacity 1.0, while false, null or any non-bool
 * value gives 0.7.
 */
using PrireRa.IndustryToolDesktop.Views;

namespace PrireRa.IndustryToolDesktop.Converters
{
    public class SelectedToOpacityConverter : OneWayValueConverter
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is bool)
            {
                return (bool)value ? 1.0 : 0.7;
            }

            return 0.7;
        }
    }
}
