/*
 * A message whose only payload is the copter stored by CopterMessageBase.
 */
using PrireRa.Copters;

namespace PrireRa.Messaging
{
    public class CopterLocationChangedMessage : CopterMessageBase
    {
        public CopterLocationChangedMessage(ICopter copter)
            : base(copter)
        {
        }
    }
}
