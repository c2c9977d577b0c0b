/*
 * Maps a bound code string to localized text through App.LangMgr. Codes Userguid1 to Userguid3
 * share the Userguid1 resource, and Userguid4 to Userguid8 share Userguid4. Userguid9 to
 * Userguid14 each use their own key. Any other string is shown as it is.
 */
using System;
using PrireRa.IndustryToolDesktop.Views;

namespace PrireRa.IndustryToolDesktop.Converters
{
    class SNCodeToStringConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var returnStr = "";
            var snCode = value as string;
            if (snCode != null)
            {
                // The match is an exact, case-sensitive string comparison.
                switch (snCode)
                {
                    case "Userguid1":
                    case "Userguid2":
                    case "Userguid3":
                        // For example, "Userguid3" displays the same text as "Userguid1".
                        returnStr = App.LangMgr.GetResource("Userguid1");
                        break;
                    case "Userguid4":
                    case "Userguid5":
                    case "Userguid6":
                    case "Userguid7":
                    case "Userguid8":
                        // Five codes collapse onto one resource text.
                        returnStr = App.LangMgr.GetResource("Userguid4");
                        break;
                    case "Userguid9":
                        returnStr = App.LangMgr.GetResource("Userguid9");
                        break;
                    case "Userguid10":
                        returnStr = App.LangMgr.GetResource("Userguid10");
                        break;
                    case "Userguid11":
                        returnStr = App.LangMgr.GetResource("Userguid11");
                        break;
                    case "Userguid12":
                        returnStr = App.LangMgr.GetResource("Userguid12");
                        break;
                    case "Userguid13":
                        returnStr = App.LangMgr.GetResource("Userguid13");
                        break;
                    case "Userguid14":
                        returnStr = App.LangMgr.GetResource("Userguid14");
                        break;
                    default:
                        // Unknown codes, including an empty string, are returned unchanged without
                        // a lookup.
                        returnStr = snCode;
                        break;
                }
                return returnStr;
            }
            // Null or non-string input yields an empty string.
            return string.Empty;
        }
    }
}
