/*
 * Carries a copter with its old and new CopterState; both states are set by the constructor and
 * stay publicly writable.
 */
using PrireRa.Copters;


namespace PrireRa.Messaging
{
    public class CopterStateChangedMessage:CopterMessageBase
    {
        public CopterStateChangedMessage(ICopter copter, CopterState oldState, CopterState newState):base(copter)
        {
            OldState = oldState;
            NewState = newState;
        }

        public CopterState NewState { get; set; }
        public CopterState OldState { get; set; }
    }
}
