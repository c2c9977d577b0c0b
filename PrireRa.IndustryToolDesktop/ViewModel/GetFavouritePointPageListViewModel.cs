/*
 * Loads one page of favourite points for the current user into the shared paged list.
 * GetPagedListViewModelBase calls it with the page index, the page size of 50 and the search text.
 */
namespace PrireRa.IndustryToolDesktop.ViewModel
{
    using PrireRa.CommercialServices.Clients;
    using PrireRa.IndustryToolDesktop.Helpers;
    using PrireRa.IndustryToolDesktop.Models;
    using PrireRa.IndustryToolDesktop.Views;
    using System;
    using System.Threading.Tasks;

    public class GetFavouritePointPageListViewModel : GetPagedListViewModelBase<FavoritePoint>
    {
        protected override async Task GetDataList(int pageIndex, int pageCount, string searchName)
        {
            try
            {
                // The user name and search text narrow the query, and TotalItemCount is taken from
                // the server's page result.
                PagedList<FavoritePoint> list = await SystemEnvir.DataProvider.GetFavWayPointList(SystemEnvir.UserName, pageIndex, pageCount, searchName);
                base.TotalItemCount = list.TotalItemCount;
                foreach (FavoritePoint item in list)
                {
                    base.Collection.Add(item);
                }
            }
            catch (Exception exception)
            {
                LogHelper.MainLog.Error(exception);
                // Any failure is logged and shown as a localized message box, so the list keeps
                // whatever items it already had.
                PrireRaMessageBox.Show(App.LangMgr.GetResource("1012-0105-trigger-save-fail"), "", PrireraMessageBoxButton.Close, PrireraMessageBoxImage.Information, null, "", "", "");
            }
        }
    }
}
