/*
 * Finds local UDP port numbers that no active UDP listener currently uses, by scanning a range
 * against one snapshot of listeners. The drone variant remembers the last port it handed out in a
 * static field, so successive calls move upward through 5600 to 6599 instead of repeating the same
 * port.
 */
using System.Net;
using System.Net.NetworkInformation;
using System.Linq;

namespace PrireRa.IndustryToolDesktop.Helpers
{
    public static class LocalPortHelper
    {
        private static int _prevPort = -1;

        /// <summary>
        /// 寻找飞机链路专用的动态口
        /// </summary>
        /// <returns></returns>
        public static int GetNextForDroneConnection()
        {
            int i = 0;
            // Continues after the previous port. For example, if the previous port was 6599, i
            // becomes 6600, the loop is skipped, -1 is returned and the field is reset, so the
            // next call starts again at 5600.
            if (_prevPort >= 5600 && _prevPort < 6600)
            {
                i = _prevPort + 1;
            }
            else
            {
                i = 5600;
            }
            // The snapshot is taken once, so a returned port is only known to be free at that
            // moment and is not reserved.
            GetUDPPortIsUsed(out IPEndPoint[] endPoints);
            while (i < 6600)
            {
                if (!endPoints.Any(x => x.Port == i))
                {
                    _prevPort = i;
                    return _prevPort;
                }
                i++;
            }
            // Resetting to -1 makes the next call restart the scan at 5600.
            _prevPort = -1;
            return _prevPort;
        }

        /// <summary>
        ///     返回本机未使用的端口，找不到则返回-1
        /// </summary>
        public static int GetNext(int startNo, int endNo)
        {
            var iMinValue = startNo;
            var iMaxValue = endNo;
            GetUDPPortIsUsed(out IPEndPoint[] endPoints);
            // endNo is exclusive.
            for (var i = iMinValue; i < iMaxValue; i++)
                if (!endPoints.Any(x => x.Port == i))
                    return i;
            return -1;
        }

        /// <summary>
        ///     返回本机未使用的端口，找不到则返回-1
        /// </summary>
        public static int GetNext()
        {
            // Scans ports 4600 to 5499.
            return GetNext(4600, 5500);
        }

        private static void GetUDPPortIsUsed(out IPEndPoint[] inUsedEndPointList)
        {
            var ipGlobalProperties = IPGlobalProperties.GetIPGlobalProperties();
            // Only UDP listeners are considered, so a port used by TCP can still be returned.
            inUsedEndPointList = ipGlobalProperties.GetActiveUdpListeners();
        }
    }
}
