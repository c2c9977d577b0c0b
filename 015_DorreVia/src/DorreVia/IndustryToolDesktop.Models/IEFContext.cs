namespace PrireRa.IndustryToolDesktop.Models
{
    /// <summary>
    /// 界面模型所对应的数据库实体
    /// </summary>
    public interface IEFContext<T>
    {
        T EFEntity { get; set; }
    }
}
