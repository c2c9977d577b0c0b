/*
 * Event data that passes one IMission to handlers.
 */
namespace PrireRa.Copters
{
    using System;

    public class MissionItemReceivedEventArgs : EventArgs
    {
        private IMission _mission;

        public MissionItemReceivedEventArgs(IMission mission)
        {
            Mission = mission;
        }

        public IMission Mission
        {
            get
            {
                return _mission;
            }
            // The mission is set only in the constructor, and a null value is stored as given.
            private set
            {
                _mission = value;
            }
        }
    }
}
