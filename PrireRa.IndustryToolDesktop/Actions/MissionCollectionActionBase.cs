/*
 * Gives collection-type actions helpers that write a private backing field by name through
 * reflection and parse text into numbers with a fallback default.
 */
using System.Reflection;

namespace PrireRa.IndustryToolDesktop.Actions
{
    public abstract class MissionCollectionActionBase:MissionActionBase
    {
        protected static void SetValueByReflection(object mission, string fieldName, object value)
        {
            var type = mission.GetType();
            // The field name gets a leading underscore. The lookup checks the runtime type first
            // and then only its immediate base type, because private fields declared on a base
            // class are not returned here.
            var field = type.GetField("_" + fieldName, BindingFlags.Instance | BindingFlags.NonPublic);
            if (field == null)
            {
                field = type.BaseType.GetField("_" + fieldName, BindingFlags.Instance | BindingFlags.NonPublic);
            }
            field.SetValue(mission, value);
        }
        /// <summary>
        /// Uses the current culture and returns defaultVal when the text does not parse, for
        /// example "abc" gives 0.
        /// </summary>
        protected static int IntTryParse(string str, int defaultVal = 0)
        {
            int origVal;
            if (int.TryParse(str, out origVal))
            {
                return origVal;
            }
            return defaultVal;
        }

        protected static float FloatTryParse(string str, float defaultVal = 0)
        {
            float origVal;
            if (float.TryParse(str, out origVal))
            {
                return origVal;
            }
            return defaultVal;
        }
    }
}
