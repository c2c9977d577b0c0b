/*
 * A message with no payload beyond the base class's copter.
 */
using PrireRa.Copters;

namespace PrireRa.Messaging
{
    public class CopterConnectedMessage : CopterMessageBase
    {
        public CopterConnectedMessage(ICopter copter)
            : base(copter)
        { }
    }
}
