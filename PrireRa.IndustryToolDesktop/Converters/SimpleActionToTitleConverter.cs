/*
 * Picks a localized title for the action in the first of two bound values by testing its runtime
 * type. Each of the five recognised types maps to one resource key looked up in App.LangMgr. The
 * second value is only counted, never read.
 */
using PrireRa.IndustryToolDesktop.ViewModel;
using System;
using PrireRa.IndustryToolDesktop.Views;

namespace PrireRa.IndustryToolDesktop.Converters
{
    class SimpleActionToTitleConverter : OneWayMultiValueConverter
    {
        public override object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string returnResouceKey = null;
            // With a different value count, or an unrecognised first value, the key stays null,
            // and that null is still passed to GetResource.
            if (values.Length == 2)
            {
                if (values[0] is SurveySimpleAction)
                {
                    returnResouceKey = "plane_search";
                }
                else if(values[0] is CircelSimpleAction)
                {
                    returnResouceKey = "plane_circle";
                }
                else if (values[0] is EmptySimpleActionViewModel)
                {
                    returnResouceKey = "plane_none";
                }
                else if (values[0] is PanoramicSimpleActionModel)
                {
                    returnResouceKey = "plane_setPanoramic";
                }
                else if (values[0] is EasyMultiPointSimpleActionViewModel)
                {
                    returnResouceKey = "plane_EasyMultiPoint";
                }
            }

            // The key is resolved at conversion time, so the title reflects the language manager's
            // state when the binding evaluates.
            return App.LangMgr.GetResource(returnResouceKey);
        }
    }

}
