/*
 * A message whose only payload is the copter stored by CopterMessageBase.
 */
using PrireRa.Copters;

namespace PrireRa.Messaging
{
    public class CopterSensorOffsetsReceivedMessage : CopterMessageBase
    {
        public CopterSensorOffsetsReceivedMessage(ICopter copter)
            : base(copter)
        {
        }
    }
}
