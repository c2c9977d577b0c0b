/*
 * Checks that text input is a number within the inclusive range set by Min and Max, as a WPF
 * binding validation rule; every failure reports the same localized range message except
 * exceptions, which report their own message.
 */
using System;
using System.Windows.Controls;
using System.Globalization;

namespace PrireRa.IndustryToolDesktop.Rules
{
    public class RangeRule : ValidationRule
    {
        private double _Min;
        public double Min
        {
            get { return double.Parse(_Min.ToString()); }
            set
            {
                _Min = value;
            }
        }
        private double _Max;
        public double Max
        {
            get { return double.Parse(_Max.ToString()); }
            set
            {
                _Max = value;
            }
        }
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            double num;
            try
            {
                // The value is cast to string, so a non-string value throws and a null throws on
                // Length, both landing in the catch below; an empty string fails with the range
                // message.
                if (((string)value).Length > 0)
                {
                    if (!double.TryParse((string)value, out num))
                    {
                        return new ValidationResult(false, string.Format(App.LangMgr.GetResource("Rule_Num_Input_Range"), Min, Max));
                    }
                }
                else
                {
                    return new ValidationResult(false, string.Format(App.LangMgr.GetResource("Rule_Num_Input_Range"), Min, Max));
                }
            }
            catch (Exception e)
            {
                return new ValidationResult(false, e.Message + "");
            }
            // Both bounds are inclusive: with Min 0 and Max 100, "100" passes while "100.5" and
            // "-1" fail.
            if (num < Min || num > Max)
            {
                return new ValidationResult(false, string.Format(App.LangMgr.GetResource("Rule_Num_Input_Range"), Min, Max));
            }
            return new ValidationResult(true, null);
        }
    }
}
