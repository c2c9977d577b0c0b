/*
 * Turns the arm state in the first of two bound values into a localized label through App.LangMgr.
 * Any other input, including an arm state not listed below, yields an empty string.
 */
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Views;
using System;
using System.Globalization;

namespace PrireRa.IndustryToolDesktop.Converters
{
    internal class ArmStateToStrConverter : OneWayMultiValueConverter
    {
        public override object Convert(object[] value, Type targetType,
            object parameter, CultureInfo culture)
        {
            // Exactly two values are required, though only the first is read. Any other count
            // falls through to the empty string.
            if (value.Length == 2
                && value[0] is ArmStateType)
            {
                switch ((ArmStateType)value[0])
                {
                    case ArmStateType.DISARMED:
                        return App.LangMgr.GetResource("Arm_Normal_LockText");
                    case ArmStateType.ARM_NORMAL:
                        return App.LangMgr.GetResource("Arm_Normal_InText");
                    case ArmStateType.ARM_ALTITUDE:
                        return App.LangMgr.GetResource("Arm_Height_InText");
                }
            }
            return string.Empty;
        }
    }
}
