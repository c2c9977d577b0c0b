/*
 * Configures the shared BooleanConverter<bool> base with the pair false, true.
 */
using PrireRa.IndustryToolDesktop.Views;

namespace PrireRa.IndustryToolDesktop.Converters
{
    class BooleanInverseConverter : BooleanConverter<bool>
    {
        public BooleanInverseConverter() : base(false, true) { }
    }

}
