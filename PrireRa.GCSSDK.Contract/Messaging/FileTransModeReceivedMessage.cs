/*
 * A message with no payload beyond the base class's copter.
 */
using PrireRa.Copters;

namespace PrireRa.Messaging
{
    public class FileTransModeReceivedMessage : CopterMessageBase
    {
        public FileTransModeReceivedMessage(ICopter copter) : base(copter)
        {
        }
    }
}
