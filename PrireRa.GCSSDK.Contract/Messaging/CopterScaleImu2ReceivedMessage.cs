/*
 * A message whose only payload is the copter stored by CopterMessageBase.
 */
using PrireRa.Copters;

namespace PrireRa.Messaging
{
    public class CopterScaleImu2ReceivedMessage : CopterMessageBase
    {
        public CopterScaleImu2ReceivedMessage(ICopter copter)
            : base(copter)
        {
        }
    }
}
