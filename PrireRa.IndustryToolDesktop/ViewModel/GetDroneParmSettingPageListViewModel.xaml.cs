/*
 * Loads one page of drone parameter settings for the signed-in user through the shared data
 * provider and appends the returned items to the paged list inherited from the base view model.
 * Any failure is logged and shown to the user as a localized message instead of being thrown.
 */
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.Views;
using System;
using System.Threading.Tasks;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    public class GetDroneParmSettingPageListViewModel : GetPagedListViewModelBase<DroneParmSetting>
    {
        #region Methods

        /// <summary>
        /// Fills one page: it asks for the page that matches the index, size and search text,
        /// records the total count that the pager uses, and then adds each item to Collection. It
        /// does not clear Collection first.
        /// </summary>
        protected override async Task GetDataList(int pageIndex, int pageCount, string searchName)
        {
            try
            {
                var data = await SystemEnvir.DataProvider.GetDroneParmSettingList(SystemEnvir.UserName, pageIndex, pageCount, searchName);
                TotalItemCount = data.TotalItemCount;

                if (data != null)
                {
                    foreach (var item in data)
                    {
                        Collection.Add(item);
                    }
                }
            }
            catch (Exception ex)
            {
                // The inner try keeps any failure in logging or in showing the message box from
                // leaving the async method.
                try
                {
                    LogHelper.MainLog.Error(ex);
                    PrireRaMessageBox.Show(App.LangMgr.GetResource("3002"), "", Models.PrireraMessageBoxButton.Close, Models.PrireraMessageBoxImage.Information);
                }
                catch { }
            }
        }

        #endregion
    }
}
