using System;
using System.IO;
using System.Linq;
using System.Management;

namespace PrireRa.IndustryToolDesktop.Helpers
{
    public static class HardwareInfoHelper
    {
        /// <summary>
        /// 本机 CPU 标识: Windows 上取 WMI Win32_Processor.ProcessorId, 其它系统取 /proc/cpuinfo 第一颗处理器的型号信息
        /// </summary>
        public static string GetCpuID()
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                using (var searcher = new ManagementObjectSearcher("select ProcessorId from Win32_Processor"))
                {
                    foreach (ManagementObject mo in searcher.Get())
                    {
                        return mo["ProcessorId"]?.ToString().Trim() ?? string.Empty;
                    }
                }
                return string.Empty;
            }
            const string cpuinfo = "/proc/cpuinfo";
            if (!File.Exists(cpuinfo))
            {
                return string.Empty;
            }
            string[] fields = { "vendor_id", "cpu family", "model", "stepping", "CPU implementer", "CPU variant", "CPU part", "CPU revision", "Serial" };
            var values = File.ReadLines(cpuinfo)
                .TakeWhile(line => line.Trim().Length > 0)
                .Select(line => line.Split(new[] { ':' }, 2))
                .Where(parts => parts.Length == 2 && fields.Contains(parts[0].Trim()))
                .Select(parts => parts[1].Trim());
            return string.Join("-", values);
        }
    }
}
