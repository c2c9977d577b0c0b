/*
 * A message whose only payload is the copter stored by CopterMessageBase.
 */
using PrireRa.Copters;

namespace PrireRa.Messaging
{
    public class CopterAttitudeChangedMessage : CopterMessageBase
    {
        public CopterAttitudeChangedMessage(ICopter copter)
            : base(copter)
        {
        }
    }
}
