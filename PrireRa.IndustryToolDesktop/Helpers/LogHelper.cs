/*
 * Provides one shared log4net logger, MainLog, which the static constructor creates once after
 * configuring log4net from the XML file at this assembly's path plus ".config".
 */
using System.IO;
using System.Reflection;

namespace PrireRa.IndustryToolDesktop.Helpers
{
    public class LogHelper
    {
        internal static readonly log4net.ILog MainLog;
        private static log4net.ILog GetLog([System.Runtime.CompilerServices.CallerMemberName] string name = null)
        {
            Assembly entryAssebly = Assembly.GetCallingAssembly();
            log4net.Config.XmlConfigurator.Configure(new FileInfo(string.Format(@"{0}.config", entryAssebly.Location)));
            return log4net.LogManager.GetLogger(name);
        }

        static LogHelper()
        {
            MainLog = GetLog(@"MainLog");
        }
    }
}
