/*
 * Visibility converter for SDState values, with all behaviour from EnumToVisibilityConverterBase.
 */
using PrireRa.IndustryToolDesktop.ViewModel;
using PrireRa.IndustryToolDesktop.Views;

namespace PrireRa.IndustryToolDesktop.Converters
{
    class SDStateEnumToVisibilityConverter : EnumToVisibilityConverterBase<SDState>
    {
    }
}
