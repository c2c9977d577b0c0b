/*
 * Decides whether a control is enabled from the bound list's size and a parameter that is either a
 * number or "Multi". A number of 0 or 1 requires exactly that many items. Any larger number
 * requires at least two items. "Multi" requires at least one.
 */
using System;
using System.Collections;
using System.Globalization;
using PrireRa.IndustryToolDesktop.Views;

namespace PrireRa.IndustryToolDesktop.Converters
{
    /** 根据IList的数量控制是否允许操作。 */
    public class IListCountToIsEnabledConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (parameter == null) return false;
            var parStr = parameter.ToString();

            if (value is IList iList)
            {
                if (int.TryParse(parStr, out int num))
                {
                    if (num <= 1)//ilist数量为0或者为一时可编辑
                    {
                        return iList.Count == num;
                    }
                    else
                    {
                        return iList.Count >= 2;//ilist 数量大于等于二时可编辑
                    }
                }
                else if (parStr == "Multi")//当参数为multi的时候
                {
                    return iList.Count > 0;
                }
                else
                    return false;
            }
            else
            {
                // A non-list value, including null, is enabled only when the parameter is "Multi";
                // an unparsable parameter on a list gives false.
                return parStr == "Multi";//不是ilist且parameter为multi的时候
            }

        }
    }
}
