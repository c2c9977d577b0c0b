/*
 * A message whose only payload is the copter stored by CopterMessageBase.
 */
using PrireRa.Copters;

namespace PrireRa.Messaging
{
    public class CopterAltitudeChangedMessage : CopterMessageBase
    {
        public CopterAltitudeChangedMessage(ICopter copter)
            : base(copter)
        {
        }
    }
}
