/*
 * Finds this machine's IPv4 address once and keeps it in a static field. On Windows it takes the
 * DNS addresses of the host name. On other platforms it runs ifconfig through sh and takes the
 * first non-loopback address printed. Concurrent first calls can each run the lookup before the
 * field is set.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;

namespace PrireRa.Utilities
{
    public static class IpAddressHelper
    {
        /// <summary>
        /// Null until the first GetLocalIp call; after that every call returns this stored string,
        /// even an empty one.
        /// </summary>
        private static string _localIp;

        /// <summary>
        /// 获取运行环境IP
        /// </summary>
        /// <returns></returns>
        public static string GetLocalIp()
        {
            return _localIp ??=
                RuntimeInformation.IsOSPlatform(OSPlatform.Windows)
                    ? GetLocalIpForWindows()
                    : GetLocalIpForLinux();
        }

        /// <summary>
        /// 获取windows ip信息
        /// </summary>
        /// <returns></returns>
        private static string GetLocalIpForWindows()
        {
            var hostTask = Dns.GetHostAddressesAsync(Dns.GetHostName());
            hostTask.Wait();
            // Picks the first InterNetwork (IPv4) address; if there is none, FirstOrDefault gives
            // null and ToString throws.
            return hostTask.Result
                .FirstOrDefault(t => t.AddressFamily == AddressFamily.InterNetwork)
                .ToString();
        }

        /// <summary>
        /// 获取linux ip信息
        /// </summary>
        /// <returns></returns>
        private static string GetLocalIpForLinux()
        {
            var process = new Process
            {
                StartInfo =
                {
                    FileName = "sh",
                    UseShellExecute = false,
                    RedirectStandardInput = true,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    CreateNoWindow = true
                }
            };

            process.Start();
            process.StandardInput.WriteLine(
                @"ifconfig | grep -Eo 'inet (addr:)?([0-9]*\.){3}[0-9]*' | grep -Eo '([0-9]*\.){3}[0-9]*' | grep -v '127.0.0.1'");
            process.StandardInput.WriteLine("exit");
            var result = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            process.Close();
            // Only the first line is kept, so output with two address lines yields the first; with
            // no output the empty string is returned and cached.
            var index = result.IndexOf("\n", StringComparison.Ordinal);
            return index < 0 ? result : result.Substring(0, index);
        }
    }
}
