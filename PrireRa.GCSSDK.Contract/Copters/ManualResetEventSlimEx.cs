/*
 * A ManualResetEventSlim that also carries an arbitrary UserContext object alongside the event's
 * signaled state.
 */
using System.Threading;
using System.Runtime.CompilerServices;

namespace PrireRa.Copters
{
    public class ManualResetEventSlimEx : ManualResetEventSlim
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ManualResetEventSlimEx(bool initalState) : base(initalState)
        {
        }

        private object _userContext;
        public object UserContext
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _userContext; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _userContext = value; }
        }
    }
}
