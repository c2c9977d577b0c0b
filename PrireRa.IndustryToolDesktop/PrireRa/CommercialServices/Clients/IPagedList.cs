using System.Collections.Generic;

namespace PrireRa.CommercialServices.Clients
{
    /// <summary>
    /// 分页列表：一页的数据及总页数、总条数
    /// </summary>
    public interface IPagedList<T> : IList<T>
    {
        int PageCount { get; }

        int TotalItemCount { get; }
    }
}
