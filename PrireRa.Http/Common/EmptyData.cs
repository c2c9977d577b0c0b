namespace PrireRa.Http.Common
{
    /// <summary>
    /// 空响应体
    /// </summary>
    public class EmptyData
    {
    }
}
