/*
 * Gathers local ports from TCP listeners, UDP listeners and active TCP connections, and tests a
 * given port against that list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;

namespace PrireRa.Utilities
{
    public static class PortHelper
    {
        public static IEnumerable<int> PortIsUsed()
        {
            var ipGlobalProperties = IPGlobalProperties.GetIPGlobalProperties();
            var ipEndPoints = ipGlobalProperties.GetActiveTcpListeners();
            var ipUdpEndPoints = ipGlobalProperties.GetActiveUdpListeners();
            var ipActiveTcpConn = ipGlobalProperties.GetActiveTcpConnections();

            // A port can appear more than once, for example when it is open for both TCP and UDP;
            // PortIsAvailable only tests membership.
            var ints = ipEndPoints.Select(ep => ep.Port).ToList();
            ints.AddRange(ipUdpEndPoints.Select(ep => ep.Port));
            ints.AddRange(ipActiveTcpConn.Select(conn => conn.LocalEndPoint.Port));
            return ints;
        }

        public static bool PortIsAvailable(int port)
        {
            // A fresh snapshot is taken on each call, so another process may take the port after
            // true is returned.
            return PortIsUsed().All(p => p != port);
        }
    }
}
