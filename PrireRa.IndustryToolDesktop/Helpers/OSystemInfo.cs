/*
 * Maps the major and minor numbers of Environment.OSVersion to a WindowsVersion value and keeps
 * the result in a static property that derived classes can also set.
 */
using System;
using System.Management;

namespace PrireRa.IndustryToolDesktop.Helpers
{
    public class OSystemInfo
    {
        public static WindowsVersion OSystemName { get; protected set; }

        protected static void SetOSystemName(WindowsVersion oSystemName)
        {
            OSystemName = oSystemName;
        }

        public static WindowsVersion GetInfo()
        {
            // The key combines only the major and minor numbers, for example "Windows 6.1", so
            // build and service pack are ignored.
            switch ($"Windows {Environment.OSVersion.Version.Major}.{Environment.OSVersion.Version.Minor}")
            {
                case "Windows 5.0":
                    SetOSystemName(WindowsVersion.Windows2000);
                    break;
                case "Windows 5.1":
                    SetOSystemName(WindowsVersion.WindowsXP);
                    break;
                case "Windows 5.2":
                    //-----------------------------------------------2003/XP-64bit系统
                    //注1：windows XP 64bit 系统也显示"Windows 5.2"
                    SetOSystemName(WindowsVersion.Windows2003);
                    break;
                // 6.0 is mapped to Windows2008 only.
                case "Windows 6.0":
                    SetOSystemName(WindowsVersion.Windows2008);
                    break;
                case "Windows 6.1":
                    SetOSystemName(WindowsVersion.Windows7);
                    break;
                case "Windows 6.2":
                    SetOSystemName(WindowsVersion.Windows8);
                    break;
                case "Windows 6.3":
                    SetOSystemName(WindowsVersion.Windows81);
                    break;
                case "Windows 10.0":
                    SetOSystemName(WindowsVersion.Windows10);
                    break;
                // An unmatched version leaves OSystemName unchanged, which means the enum's
                // default if it was never set.
                default:
                    break;
            }
            return OSystemName;
        }
    }
}
