/*
 * Reads and writes string values in the appSettings section of the running executable's
 * configuration file. SaveKeyValue saves the change and refreshes the cached section, so that a
 * later ReadKeyValue, or any ConfigurationManager.AppSettings lookup, sees the new value.
 */
using System;
using System.Configuration;
using System.Runtime.CompilerServices;

namespace PrireRa.IndustryToolDesktop.Helpers
{
    using Configuration = System.Configuration.Configuration;
    public static class ConfigHelper
    {
        /// <summary>
        /// 保存用户配置值
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SaveKeyValue(string key, string value)
        {
            // ConfigurationUserLevel.None opens the executable's own .config file, not a roaming
            // or local user file.
            Configuration configuration = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            var keyValueCfg = configuration.AppSettings.Settings[key];
            if (keyValueCfg != null)
            {
                keyValueCfg.Value = value;
            }
            else
            {
                configuration.AppSettings.Settings.Add(key, value);
            }
            // Modified mode writes only the changed settings. RefreshSection drops the cached
            // copy; without it, reads would keep returning the old value.
            configuration.Save(ConfigurationSaveMode.Modified);
            ConfigurationManager.RefreshSection("appSettings");
        }

        /// <summary>
        /// 读取用户配置
        /// </summary>
        /// <param name="key"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ReadKeyValue(string key, string defaultValue = null)
        {
            string value = ConfigurationManager.AppSettings[key];
            // An empty stored value counts as missing, so a key saved as "" reads back as
            // defaultValue.
            if (String.IsNullOrEmpty(value))
            {
                value = defaultValue;
            }
            return value;
        }
    }
}
