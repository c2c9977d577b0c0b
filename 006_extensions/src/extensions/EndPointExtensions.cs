using System.Collections.Concurrent;
using System.Net;

namespace PrireRa.Utilities
{
    public static class EndPointExtensions
    {
        private static readonly
            ConcurrentDictionary<int, (string IpAddress, int Port)> Dictionary =
                new ConcurrentDictionary<int, (string IpAddress, int Port)>();

        public static string GetIpAddress(this EndPoint endPoint)
        {
            var key = endPoint.GetHashCode();
            if (Dictionary.ContainsKey(key))
            {
                return Dictionary[key].IpAddress;
            }

            var ipEndPoint = (IPEndPoint) endPoint;
            var ipAddress = ipEndPoint.Address.MapToIPv4().ToString();
            Dictionary.TryAdd(key, (ipAddress, ipEndPoint.Port));
            return ipAddress;
        }

        public static int GetPort(this EndPoint endPoint)
        {
            var key = endPoint.GetHashCode();
            if (Dictionary.ContainsKey(key))
            {
                return Dictionary[key].Port;
            }

            var ipEndPoint = (IPEndPoint) endPoint;
            var ipAddress = ipEndPoint.Address.MapToIPv4().ToString();
            Dictionary.TryAdd(key, (ipAddress, ipEndPoint.Port));
            return ipEndPoint.Port;
        }

        public static (string IpAddress, int Port) GetTuple(this EndPoint endPoint)
        {
            var key = endPoint.GetHashCode();
            return Dictionary.ContainsKey(key) ? Dictionary[key] : (endPoint.GetIpAddress(), endPoint.GetPort());
        }

        public static string GetConnectionInfo(this EndPoint endPoint)
        {
            var key = endPoint.GetHashCode();
            return Dictionary.ContainsKey(key)
                ? $"{Dictionary[key].IpAddress}:{Dictionary[key].Port}"
                : $"{endPoint.GetIpAddress()}:{endPoint.GetPort()}";
        }
    }
}
