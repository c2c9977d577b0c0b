/*
 * Declares an empty sealed marker attribute for assemblies and modules only, placed in the
 * System.Runtime.CompilerServices namespace.
 */
namespace System.Runtime.CompilerServices
{
    using System;
    using System.Runtime.CompilerServices;

    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Module)]
    public sealed class SuppressIldasmAttribute : Attribute
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SuppressIldasmAttribute()
        {
        }
    }
}
