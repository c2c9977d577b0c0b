namespace PrireRa.IndustryToolDesktop.Models
{
    /// <summary>
    /// 低电量返航参数 FS_POWER_RTL 的取值
    /// </summary>
    public enum FS_POWER_RTL_Type
    {
        Disabled,
        Enabled
    }
}
