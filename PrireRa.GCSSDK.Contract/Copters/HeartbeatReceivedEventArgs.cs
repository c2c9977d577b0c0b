/*
 * Event data that carries a heartbeat counter, which is set once in the constructor.
 */
namespace PrireRa.Copters
{
    using System;

    public class HeartbeatReceivedEventArgs : EventArgs
    {
        private ulong _count;

        public HeartbeatReceivedEventArgs(ulong count)
        {
            Count = count;
        }

        public ulong Count
        {
            get
            {
                return _count;
            }
            // Because the setter is private, handlers cannot change the count they receive.
            private set
            {
                _count = value;
            }
        }
    }
}
