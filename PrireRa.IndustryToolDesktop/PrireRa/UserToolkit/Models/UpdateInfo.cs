namespace PrireRa.UserToolkit.Models
{
    /// <summary>
    /// 无人机固件更新信息(uav_1_upgrade.json): 版本, 固件与参数文件相对CDN的路径
    /// </summary>
    public class UpdateInfo
    {
        public int version { get; set; }
        public string firmware { get; set; }
        public string param { get; set; }
    }
}
