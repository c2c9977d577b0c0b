/*
 * Maps FlightMode values to booleans through EnumToBooleanConverterBase, passing false to its
 * constructor.
 */
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Converters;
using PrireRa.IndustryToolDesktop.Views;
using System.Windows;

namespace PrireRa.IndustryToolDesktop.Converters
{
    class ModeToBooleanConverter : EnumToBooleanConverterBase<FlightMode>
    {
        public ModeToBooleanConverter() : base(false)
        {
        }
    }
}
