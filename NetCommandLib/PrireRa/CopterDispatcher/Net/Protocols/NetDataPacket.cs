using System.Runtime.InteropServices;
namespace PrireRa.CopterDispatcher.Net.Protocols
{
    /// <summary>
    /// A command or its reply as sent on the wire (after the 0x2A frame byte); a reply carries the request's UserContext.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct NetDataPacket
    {
        public int UserContext;
    }
}
