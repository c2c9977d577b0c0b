/*
 * Enum helpers: one returns a value's Description attribute text, falling back to its name, and
 * the other checks whether a value matches a declared member.
 */
using System;
using System.ComponentModel;
using System.Linq;

namespace PrireRa.Utilities
{
    public static class EnumExtensions
    {
        public static string GetDescription<TEnum>(this TEnum enumItem)
            where TEnum : struct, IConvertible
        {
            // For a value with no named member, such as a cast number, ToString gives digits,
            // GetField returns null and this line throws.
            var arr = enumItem.GetType().GetField(enumItem.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false);
            var des = ((DescriptionAttribute[]) arr);
            return des.Length == 0 ? enumItem.ToString() : (des[0].Description);
        }

        public static bool IsValid<TEnum>(this TEnum currentEnum)
            where TEnum : struct, IConvertible
        {
            // Cast<int> only succeeds for int-backed enums, whose GetHashCode equals the numeric
            // value being looked up.
            var arr = Enum.GetValues(typeof(TEnum)).Cast<int>().ToArray();
            var currentValue = currentEnum.GetHashCode();
            return arr.Contains(currentValue);
        }
    }
}
