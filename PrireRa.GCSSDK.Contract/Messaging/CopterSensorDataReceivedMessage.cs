/*
 * A message whose only payload is the copter stored by CopterMessageBase.
 */
using PrireRa.Copters;

namespace PrireRa.Messaging
{
    public class CopterSensorDataReceivedMessage : CopterMessageBase
    {
        public CopterSensorDataReceivedMessage(ICopter copter)
            : base(copter)
        {
        }
    }
}
