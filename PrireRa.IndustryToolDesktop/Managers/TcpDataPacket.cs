/*
 * Bundles a byte buffer and its length with a wait handle and a success flag, so one object can
 * carry both the data and the outcome of its handling. The class only stores what it is given.
 * Nothing is allocated in the constructor, so Data and ResetEvent start null, Len starts at 0 and
 * IsSucceeded starts false until a caller sets them.
 */
namespace PrireRa.IndustryToolDesktop.Managers
{
    using System.Runtime.CompilerServices;
    using System.Threading;

    internal class TcpDataPacket
    {
        private byte[] data;
        private int len;
        private ManualResetEventSlim resetEvent;
        private bool isSucceeded;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TcpDataPacket()
        {
        }

        public byte[] Data
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.data;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.data = value;
            }
        }

        /// <summary>
        /// Kept separately from Data.Length, and nothing here checks that the two agree.
        /// </summary>
        public int Len
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.len;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.len = value;
            }
        }

        /// <summary>
        /// ManualResetEventSlim stays signaled once Set is called, until Reset is called. The
        /// property only holds the handle and never creates or disposes it.
        /// </summary>
        public ManualResetEventSlim ResetEvent
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.resetEvent;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.resetEvent = value;
            }
        }

        public bool IsSucceeded
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.isSucceeded;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.isSucceeded = value;
            }
        }
    }
}
