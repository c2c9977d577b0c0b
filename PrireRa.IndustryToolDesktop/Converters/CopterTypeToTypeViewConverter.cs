/*
 * Picks the view object for a copter's type-specific panel from three bound values: a copter
 * instance, its autopilot type and its model. A fixed-wing autopilot always gets the fixed-wing
 * view, whatever the model. Otherwise the model picks a motor RPM view or a type view. Every
 * conversion creates a new view instance.
 */
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Views;
using System;
using System.Globalization;

namespace PrireRa.IndustryToolDesktop.Converters
{
    public class CopterTypeToTypeViewConverter2 : OneWayMultiValueConverter
    {
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // The first value only has to be a CopterImplSharedPart; its contents are never read,
            // and it only decides whether a copter counts as present.
            if (values.Length == 3 && values[0] is CopterImplSharedPart)
            {
                if (values[1] is ApType && values[2] is PrireRaCopterType)
                {
                    ApType currCopterApType = (ApType)values[1];
                    PrireRaCopterType currCopterType = (PrireRaCopterType)values[2];

                    if (currCopterApType == ApType.FixedWing)
                    {
                        return new TypeViewOfFixedWing();
                    }
                    else
                    {
                        // Several models share one view; for example, all three EH216_BAT values
                        // return BatMotoRpmView4. A model not listed here drops out of the switch.
                        switch (currCopterType)
                        {
                            case PrireRaCopterType.Unknown:
                                return new TypeViewOfUnknown();
                            case PrireRaCopterType.EH216_BAT:
                            case PrireRaCopterType.EH216_BAT_Q:
                            case PrireRaCopterType.EH216_BAT_U:
                                return new BatMotoRpmView4();
                            case PrireRaCopterType.Ghost:
                            case PrireRaCopterType.GHOST_USGK_STANDARD:
                                return new GhostMotoRpmView4();
                            case PrireRaCopterType.Ghost_3_0:
                                return new Ghost3MotoRpmView4();
                            case PrireRaCopterType.EH184:
                                return new EH184MotoRpmView4();
                            case PrireRaCopterType.Delivery:
                                return new DeliverMotoRpmView4();
                            case PrireRaCopterType.UD10:
                                return new TypeViewOfUD10();
                        }
                    }

                }
            }

            // Reached for wrong counts or types, and for any unlisted model.
            return new TypeViewOfNoCopter();
        }
    }

}
