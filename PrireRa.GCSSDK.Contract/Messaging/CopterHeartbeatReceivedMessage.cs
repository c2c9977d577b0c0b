/*
 * A message whose only payload is the copter stored by CopterMessageBase.
 */
using PrireRa.Copters;

namespace PrireRa.Messaging
{
    public class CopterHeartbeatReceivedMessage : CopterMessageBase
    {
        public CopterHeartbeatReceivedMessage(ICopter copter)
            : base(copter)
        {
        }
    }
}
