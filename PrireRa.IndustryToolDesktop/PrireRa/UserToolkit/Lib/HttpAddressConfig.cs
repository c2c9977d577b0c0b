using System.Configuration;

namespace PrireRa.UserToolkit.Lib
{
    /// <summary>
    /// 服务器地址配置(exe.config 的 appSettings)
    /// </summary>
    public static class HttpAddressConfig
    {
        /// <summary>
        /// 无人机固件CDN服务器地址: 其下 /Firmware/uav_1_upgrade.json 为最新固件的更新信息
        /// </summary>
        public static string CopterCdnServerDomain { get; set; } = ConfigurationManager.AppSettings[nameof(CopterCdnServerDomain)];
    }
}
