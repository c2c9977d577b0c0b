/*
 * Pairs an integer Index with an IsEnabled flag, which default to 0 and false.
 * CalibratingCompassEventArgs collects these in its FixedItems list.
 */
using System.Runtime.CompilerServices;

namespace PrireRa.Copters
{
    public class FixedItem
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FixedItem()
        {
        }

        public int Index { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public bool IsEnabled { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
    }
}
