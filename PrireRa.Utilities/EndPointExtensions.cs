/*
 * Extension methods that read the address and port of an EndPoint by casting it to IPEndPoint, so
 * any other EndPoint subtype throws InvalidCastException.
 */
using System.Net;

namespace PrireRa.Utilities
{
    public static class EndPointExtensions
    {
        public static string GetIpAddress(this EndPoint endPoint)
        {
            // MapToIPv4 turns an IPv4-mapped IPv6 address from a dual-stack socket into plain
            // dotted IPv4 text.
            return ((IPEndPoint) endPoint).Address.MapToIPv4().ToString();
        }

        public static int GetPort(this EndPoint endPoint)
        {
            return ((IPEndPoint) endPoint).Port;
        }

        public static (string IpAddress, int Port) GetTuple(this EndPoint endPoint)
        {
            return (endPoint.GetIpAddress(), endPoint.GetPort());
        }

        public static string GetConnectionInfo(this EndPoint endPoint)
        {
            return $"{endPoint.GetIpAddress()}:{endPoint.GetPort()}";
        }
    }
}
