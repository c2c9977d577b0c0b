/*
 * Checks that a bound value is a non-empty string holding an integer within the inclusive Min to
 * Max range, and returns a localized error message otherwise. Min and Max are plain settable
 * properties read on every Validate call, so they must be set before validation runs.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Rules
{
    public class IntRangeRule : ValidationRule
    {
        private int min;
        private int max;

        public int Min
        {
            get { return min; }
            set { min = value; }
        }

        public int Max
        {
            get { return max; }
            set { max = value; }
        }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            int i;

            // A null or non-string value makes the cast or the Length read throw, and the catch
            // turns that into a failed result carrying the exception message.
            try
            {
                if (((string)value).Length > 0)
                {
                    if (!int.TryParse((string)value, out i))
                    {
                        return new ValidationResult(false, App.LangMgr.GetResource("ResStrErrorInfo_InputIllegal"));
                    }
                }
                else
                {
                    return new ValidationResult(false, App.LangMgr.GetResource("ResStrErrorInfo_InputIllegal"));
                }
            }
            catch (Exception e)
            {
                return new ValidationResult(false, $"{e.Message}");
            }

            // Both bounds are inclusive: with Min 1 and Max 10, "10" passes and "11" fails. Unset
            // bounds are both 0, so then only "0" passes.
            if ((i < Min) || (i > Max))
            {
                return new ValidationResult(false,
                  String.Format(App.LangMgr.GetResource("ResStrErrorInfo_RangeIllegal"), Min, Max));
            }

            return new ValidationResult(true, null);
        }
    }

}
