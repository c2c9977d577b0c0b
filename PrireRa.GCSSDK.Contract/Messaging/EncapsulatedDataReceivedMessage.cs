/*
 * A message whose only payload is the copter stored by CopterMessageBase.
 */
using PrireRa.Copters;

namespace PrireRa.Messaging
{
    public class EncapsulatedDataReceivedMessage : CopterMessageBase
    {
        public EncapsulatedDataReceivedMessage(ICopter copter) : base(copter)
        {
        }
    }
}
