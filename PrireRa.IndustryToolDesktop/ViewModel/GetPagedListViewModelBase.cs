/*
 * Gives WPF views a paged, searchable list. A derived class implements GetDataList to fetch one
 * page, append its items to Collection and set TotalItemCount. RaiseFirstRequestDataAsync and any
 * change of SearchText clear the list and restart at page 0, while FetchMoreRecordCommand asks for
 * the page after the last one requested. Every load runs through GetData, which a one-slot
 * semaphore limits to one load at a time.
 */
namespace PrireRa.IndustryToolDesktop.ViewModel
{
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Command;
    using System;
    using System.Collections.ObjectModel;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Data;
    using System.Windows.Input;

    public abstract class GetPagedListViewModelBase<T> : ViewModelBase
    {
        /// <summary>
        /// Index of the last page requested; FetchMoreRecordCommand asks for this value plus one.
        /// </summary>
        private int _pageIndex;
        private int _totalItemCount;
        private readonly SynchronizationContext _uiContext;
        /// <summary>
        /// Makes a search change wait for a running page load, instead of clearing the list while
        /// that load is still adding items.
        /// </summary>
        private readonly SemaphoreSlim _loadLock = new SemaphoreSlim(1, 1);
        private string _SearchText;
        private bool _isFetchData;
        private readonly ObservableCollection<T> _collection;
        private ICommand _FetchMoreRecordCommand;
        private ICommand _ClearTextCommand;

        protected abstract Task GetDataList(int pageIndex, int pageCount, string searchName);
        public int TotalItemCount
        {
            [CompilerGenerated]
            get
            {
                return this._totalItemCount;
            }
            [CompilerGenerated]
            set
            {
                base.Set<int>("TotalItemCount", ref this._totalItemCount, value, false);
            }
        }

        public string SearchText
        {
            [CompilerGenerated]
            get
            {
                return this._SearchText;
            }
            [CompilerGenerated]
            set
            {
                // Set returns true only when the text really changed, so assigning the same text
                // again does not reload. The reload is started without being awaited.
                if (base.Set<string>("SearchText", ref this._SearchText, value, false))
                {
                    GetData(true, 0);
                }
            }
        }

        public bool IsFetchData
        {
            [CompilerGenerated]
            get
            {
                return this._isFetchData;
            }
            [CompilerGenerated]
            set
            {
                this._isFetchData = value;
            }
        }

        public ObservableCollection<T> Collection
        {
            [CompilerGenerated]
            get
            {
                return this._collection;
            }
        }

        public ICommand FetchMoreRecordCommand
        {
            get
            {
                return this._FetchMoreRecordCommand ?? (this._FetchMoreRecordCommand = new RelayCommand(new Action(this.OnAddITempDataCommandExecute), false));
            }
        }

        public ICommand ClearTextCommand
        {
            get
            {
                return this._ClearTextCommand ?? (this._ClearTextCommand = new RelayCommand(new Action(this.OnClearTextCommandExecute), false));
            }
        }

        private async void OnAddITempDataCommandExecute()
        {
            // The command takes an Action, so the load is awaited here and not by whoever runs the
            // command.
            await this.GetData(false, this._pageIndex + 1);
        }

        private void OnClearTextCommandExecute()
        {
            this.SearchText = string.Empty;
        }

        public GetPagedListViewModelBase()
        {
            this._SearchText = string.Empty;
            this._collection = new ObservableCollection<T>();
            this._uiContext = SynchronizationContext.Current;
            // Lets WPF bindings follow Collection when items are added off the UI thread, using
            // this instance as the lock object; Dispose turns this off again.
            BindingOperations.EnableCollectionSynchronization(this.Collection, this);
        }

        public virtual void Dispose()
        {
            BindingOperations.DisableCollectionSynchronization(this.Collection);
        }

        public async Task RaiseFirstRequestDataAsync()
        {
            await this.GetData(true, 0);
        }

        private async Task GetData(bool refresh, int pageSizeDesired)
        {
            await this._loadLock.WaitAsync();
            try
            {
                // A refresh resets paging. A TotalItemCount of -1 marks the total as unknown, so
                // the first page is always fetched.
                if (refresh)
                {
                    this._pageIndex = 0;
                    this.TotalItemCount = -1;
                    this.Collection.Clear();
                }
                this.IsFetchData = true;
                // Fetches only if the total is unknown or the requested page starts below it. With
                // 120 items, page 2 starts at 100 and loads, while page 3 would start at 150 and
                // is skipped.
                if (this.TotalItemCount == -1 || pageSizeDesired * 50 < this.TotalItemCount)
                {
                    this._pageIndex = pageSizeDesired;
                    await this.GetDataList(this._pageIndex, 50, this.SearchText);
                }
                this.IsFetchData = false;
            }
            finally
            {
                // Released in finally so that a load that throws does not block every later load.
                this._loadLock.Release();
            }
        }
    }
}
