/*
 * Gives every type a Clone extension that returns the result of DeepCopier.Copy.
 */
using DeepCopy;
namespace PrireRa.Utilities
{
    public static class DeepCloneExtensions
    {
        public static T Clone<T>(this T source)
        {
            return DeepCopier.Copy(source);
        }
    }
}
