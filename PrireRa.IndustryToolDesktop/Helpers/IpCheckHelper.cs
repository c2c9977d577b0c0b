using System.Net;

namespace PrireRa.IndustryToolDesktop.Helpers
{
    /// <summary>
    /// IP 地址检查。
    /// </summary>
    public static class IpCheckHelper
    {
        /// <summary>
        /// 是否是 IPv4 点分形式的地址（如 192.168.99.10）。
        /// </summary>
        public static bool IsIpString(string ip)
        {
            return ip != null && ip.Split('.').Length == 4 && IPAddress.TryParse(ip, out _);
        }
    }
}
