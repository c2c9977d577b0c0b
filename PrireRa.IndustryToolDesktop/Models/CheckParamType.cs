namespace PrireRa.IndustryToolDesktop.Models
{
    /// <summary>
    /// 参数检查方式: 固定值或范围
    /// </summary>
    public enum CheckParamType
    {
        Fix,
        Range
    }
}
