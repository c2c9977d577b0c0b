/*
 * Picks a localized display name for a copter from two bound values, the copter object and its
 * type, by looking up a resource key through App.LangMgr. The copter's class decides the branch,
 * and for an EHCopter the type enum selects the key; every unmatched path falls back to the same
 * default key.
 */
using System;
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Views;

namespace PrireRa.IndustryToolDesktop.Converters
{
    public class CopterTypeToNameConverter : OneWayMultiValueConverter
    {
        public override object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // With fewer than two values nothing is inspected and the default key is returned.
            if (values.Length >= 2)
            {
                if (values[0] is EHCopter)
                {
                    var type = values[1];
                    // If the first value is an EHCopter but the second is not a PrireRaCopterType,
                    // control drops to the FakeCopter check and then to the default key.
                    if (type is PrireRaCopterType)
                    {
                        switch ((PrireRaCopterType)type)
                        {
                            case PrireRaCopterType.EG425_A:
                            case PrireRaCopterType.EG425_F:
                            case PrireRaCopterType.EG425_S:
                            case PrireRaCopterType.EG425_S_F:
                                return App.LangMgr.GetResource("UAVData2101Flag");
                            case PrireRaCopterType.EH216_A:
                            case PrireRaCopterType.EH216_9:
                                return App.LangMgr.GetResource("UAVData2102GFlag");
                            case PrireRaCopterType.EH216_SA:
                                return App.LangMgr.GetResource("UAVData2102SFlag");
                            case PrireRaCopterType.EH216_10:
                                return App.LangMgr.GetResource("UAVData2102GL02Flag");
                            // Unknown, the members listed just before default and any unlisted
                            // member all share the same default key.
                            case PrireRaCopterType.Unknown:
                                return App.LangMgr.GetResource("UAVData2100Flag");
                            case PrireRaCopterType.EH216:
                            case PrireRaCopterType.EH216_F:
                            case PrireRaCopterType.EH216_S:
                            case PrireRaCopterType.EH216_S_F:
                            case PrireRaCopterType.EG425:
                            default:
                                return App.LangMgr.GetResource("UAVData2100Flag");
                        }
                    }
                }

                if (values[0] is FakeCopter)
                {
                    return App.LangMgr.GetResource("UAVDataFakeFlag");
                }
            }

            return App.LangMgr.GetResource("UAVData2100Flag");
        }
    }
}
