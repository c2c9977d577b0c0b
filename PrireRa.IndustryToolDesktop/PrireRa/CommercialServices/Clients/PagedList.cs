using System.Collections.Generic;

namespace PrireRa.CommercialServices.Clients
{
    public class PagedList<T> : List<T>, IPagedList<T>
    {
        public PagedList(IEnumerable<T> items, int pageIndex, int pageSize, int pageCount, int totalItemCount)
            : base(items)
        {
            PageIndex = pageIndex;
            PageSize = pageSize;
            PageCount = pageCount;
            TotalItemCount = totalItemCount;
        }

        public int PageIndex { get; }

        public int PageSize { get; }

        public int PageCount { get; }

        public int TotalItemCount { get; }
    }
}
