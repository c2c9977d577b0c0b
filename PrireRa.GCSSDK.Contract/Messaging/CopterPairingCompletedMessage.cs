/*
 * Carries a copter and a success flag, both set in the constructor and still publicly writable
 * afterwards.
 */
using PrireRa.Copters;

namespace PrireRa.Messaging
{    
    public class CopterPairingCompletedMessage : CopterMessageBase
    {
        public CopterPairingCompletedMessage(ICopter copter, bool isSuccessful)
            : base(copter)
        {
            IsSuccessful = isSuccessful;
        }
        public bool IsSuccessful { get; set; }
    }
}
