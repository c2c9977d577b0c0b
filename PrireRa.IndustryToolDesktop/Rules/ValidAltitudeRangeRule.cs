/*
 * Checks a three-element object array of floats, in the order distance, minimum altitude and
 * maximum altitude. It passes only when the distance lies within the inclusive range, and
 * otherwise returns a localized range or input error.
 */
using System;
using System.Globalization;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Rules
{
    class ValidAltitudeRangeRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (value is object[] objs )
            {
                if(objs.Length == 3)
                {
                    // The is float patterns match only boxed floats, so a boxed double or int in
                    // any slot falls through to the input-illegal result.
                    if(objs[0] is float distance && objs[1] is float minAlt && objs[2] is float maxAlt )
                    {
                        if(distance < minAlt || distance > maxAlt)
                        {
                            return new ValidationResult(false, String.Format(App.LangMgr.GetResource("ResStrErrorInfo_RangeIllegal"), minAlt, maxAlt));
                        }
                        return new ValidationResult(true, null);
                    }
                }
            }
            return new ValidationResult(false, App.LangMgr.GetResource("ResStrErrorInfo_InputIllegal"));
        }
    }
}
