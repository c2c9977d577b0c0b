/*
 * Loads a page of copters from the data provider into the inherited Collection, orders it so
 * connected copters come first, and numbers the items from 1. A CollectionChanged handler caches
 * each added copter that is not connected from authorization, keyed by CopterId. Later page loads
 * reuse a cached instance in place of the freshly fetched one, and callers can look up or evict
 * cache entries. Dispose detaches the handler after the base cleanup.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Specialized;
using System.Threading.Tasks;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.Views;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    public class GetCopterPagedListViewModel : GetPagedListViewModelBase<CopterModel>
    {
        readonly ConcurrentDictionary<string, CopterModel> _mapShowed;

        public GetCopterPagedListViewModel()
        {
            _mapShowed = new ConcurrentDictionary<string, CopterModel>();
            // The handler writes to the cache, so the cache is created before subscribing.
            Collection.CollectionChanged += Collection_CollectionChanged;
        }

        #region base

        public override void Dispose()
        {
            base.Dispose();
            Collection.CollectionChanged -= Collection_CollectionChanged;
        }

        protected override async Task GetDataList(int pageIndex, int pageCount, string searchName)
        {
            try
            {
                var list = await SystemEnvir.DataProvider.GetDroneList(SystemEnvir.UserName, pageIndex, pageCount, default(int?), searchName);
                TotalItemCount = list?.TotalItemCount ?? 0;
                foreach (var item in list)
                {
                    // A cached instance takes the place of the fetched item, keeping state held on
                    // the earlier object. Adding it fires the Add handler again, where TryAdd
                    // leaves the existing key unchanged.
                    if (_mapShowed.TryGetValue(item.CopterId, out CopterModel model) && model!=null)
                    {
                        Collection.Add(model);
                    }
                    else
                    {
                        Collection.Add(item);
                    }
                    // Runs after every single add, so the whole collection is re-sorted and
                    // renumbered once per item.
                    Collecttion_Sort();
                }
            }
            catch (Exception e)
            {
                LogHelper.MainLog.Error(e);
                // Failures are logged and shown to the user as a localized message instead of
                // being rethrown.
                PrireRaMessageBox.Show(App.LangMgr.GetResource("Publics_GetMyDrone"));
            }
        }
        #endregion

        public CopterModel FindShowedCopter(string copterId)
        {
            // Returns null when the id is not cached.
            _mapShowed.TryGetValue(copterId, out CopterModel copter);
            return copter;
        }
        public void ClearFromCache(string copterId)
        {
            _mapShowed.TryRemove(copterId, out CopterModel copter);
        }

        #region Collection Event
        void Collection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    {
                        // Only the first new item is inspected, and copters connected from
                        // authorization are never cached.
                        if (e.NewItems.Count > 0 && e.NewItems[0] is CopterModel model)
                        {
                            if (!model.IsConnectedFromAuthorized)
                            {
                                _mapShowed.TryAdd(model.CopterId, model);
                            }
                        }
                        break;
                    }
                default:
                    break;
            }
        }
        public void Collecttion_Sort()
        {
            // Bubble sort: each pass moves a disconnected copter past a following connected one,
            // so connected copters end up first and order within each group is kept. Example: [A
            // off, B on, C on] becomes [B, A, C] at j=0 and [B, C, A] at j=1. The Insert fires the
            // Add handler for the moved item.
            for (int i = 0; i < Collection.Count; i++)
            {
                for (int j = 0; j < Collection.Count - 1 - i; j++)
                {
                    CopterModel item = Collection[j] as CopterModel;
                    var isConnected = item.Copter.IsConnected;

                    if (Collection[j + 1].Copter.IsConnected && !isConnected)
                    {
                        CopterModel tmpItem = item;
                        Collection.RemoveAt(j);
                        Collection.Insert(j + 1, tmpItem);
                    }
                }
            }
            UpdateIndex();
        }

        public void UpdateIndex()
        {
            for (int j = 0; j < Collection.Count; j++)
            {
                // Indexes are 1-based, so the first item gets 1.
                Collection[j].CopterIndex = j + 1;
            }
        }
        #endregion
    }
}
