/*
 * Edits a drone's full parameter list and keeps it in sync with the aircraft. It reads parameters
 * from an EHCopter into a name-sorted, filterable ParamList. A user edit to any item's Value is
 * written to the aircraft and replaced with the value read back. It can also compare the list
 * against a "name,value" file, or save it to one. The shared IsGettingOrSavingParams flag is
 * raised during reads and writes so that values set by code are not sent back to the aircraft.
 */
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Models;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Windows.Data;
using System.Windows.Forms;
using System.Windows.Input;
using PrireRa.SoftwareRegister.Framework;
using ICommand = System.Windows.Input.ICommand;
using s_FileDialog = System.Windows.Forms.FileDialog;
using FrameworkElement = System.Windows.FrameworkElement;
using ListCollectionView = System.Windows.Data.ListCollectionView;
using DependencyProperty = System.Windows.DependencyProperty;
using CollectionViewSource = System.Windows.Data.CollectionViewSource;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    public class FullParamsViewModel : FSParamsViewModelBase
    {
        private readonly ICollectionView view;
        // FullParams matched 搜索
        private string _SearchText = null;
        public string SearchText
        {
            get { return _SearchText; }
            set
            {
                // Set returns true only when the text actually changes, so the filter is rebuilt
                // only then.
                if (Set(nameof(SearchText), ref _SearchText, value))
                {
                    UpdateFilterSetting();
                }
            }
        }

        // MVVM Begin
        public override CopterModel SelectedCopterEty
        {
            get { return _selectedCopterEty; }
            set { Set(nameof(SelectedCopterEty), ref _selectedCopterEty, value); }
        }

        private readonly ObservableCollection<FullParamModel> _paramList = new ObservableCollection<FullParamModel>();
        public ObservableCollection<FullParamModel> ParamList
        {
            get { return _paramList; }
        }
        private FullParamModel _SelectedParamModel;
        public FullParamModel SelectedParamModel
        {
            get { return _SelectedParamModel; }
            set { Set(nameof(SelectedParamModel), ref _SelectedParamModel, value); }
        }

        private bool _IsEnabledComparedValue = false;
        public bool IsEnabledComparedValue
        {
            get { return _IsEnabledComparedValue; }
            set
            {
                if (Set(nameof(IsEnabledComparedValue), ref _IsEnabledComparedValue, value))
                {
                    UpdateFilterSetting();
                }
            }
        }

        private readonly ParameterMetaDataSource _parameterMetaDataSource;
        /// <summary>
        /// Holds the compared values loaded from a file, by parameter name. It is kept across
        /// reads, so parameters added by a later ReadParams still get their compared value.
        /// </summary>
        private readonly Dictionary<string, float> _mapComparedParams = new Dictionary<string, float>();
        private ICommand _ParamCompareCommand;
        public ICommand ParamCompareCommand
        {
            get
            {
                // Each non-empty line is split on commas and needs exactly two parts with a float
                // second part. For example "A,1.5" stores A → 1.5, while "A,1,5" or "A,x" is
                // skipped. Reading stops at the first empty line or at end of file.
                return _ParamCompareCommand ?? (_ParamCompareCommand = new RelayCommand<FrameworkElement>(e =>
                {
                    OpenFileDialog dialog = new OpenFileDialog()
                    {
                        Filter = "ini文件|*.ini"
                    };
                    if (dialog.ShowDialog() == DialogResult.OK)
                    {
                        _mapComparedParams.Clear();

                        using (StreamReader reader = new StreamReader(dialog.FileName))
                        {
                            string line;
                            while (!string.IsNullOrEmpty(line = reader.ReadLine()))
                            {
                                string[] words = line.Split(',');
                                if (words.Length == 2 && float.TryParse(words[1], out float val))
                                {
                                    _mapComparedParams.Add(words[0], val);
                                }
                            }

                            // Every item is updated, not just the matched ones, so values from an
                            // earlier file are cleared to null.
                            foreach(var item in ParamList)
                            {
                                if(_mapComparedParams.TryGetValue(item.Name, out float val))
                                {
                                    item.ComparedValue = val;
                                }
                                else
                                {
                                    item.ComparedValue = null;
                                }
                            }   
                            // Setting the flag to true already refreshes the filter through its
                            // setter. If it is already true, the setter would do nothing, so the
                            // filter is refreshed directly instead.
                            if (!IsEnabledComparedValue)
                            {
                                IsEnabledComparedValue = true;
                            }
                            else if (IsEnabledComparedValue)
                            {
                                UpdateFilterSetting();
                            }
                        }
                    }
                }));
            }
        }

        private ICommand _ParamSaveAsCommand;
        public ICommand ParamSaveAsCommand
        {
            get
            {
                return _ParamSaveAsCommand ?? (_ParamSaveAsCommand = new RelayCommand<FrameworkElement>(e =>
                {
               
                    SaveFileDialog dialog = new SaveFileDialog()
                    {
                        DefaultExt = "ini",
                        AddExtension = false,
                    };
                    if (dialog.ShowDialog() == DialogResult.OK)
                    {
                        using (StreamWriter writer = new StreamWriter(dialog.FileName))
                        {
                            foreach (var item in ParamList)
                            {
                                // Writes one "Name,Value" line per item in ParamList order, which
                                // ignores the view's sorting and filter. The format matches what
                                // ParamCompareCommand reads.
                                writer.WriteLine(string.Format("{0},{1}", item.Name, item.Value));
                            }
                        }
                    }
                }));
            }
        }
        // MVVM End

        public FullParamsViewModel()
        {
            // Uses this object as the lock, so WPF bindings can observe items added by the read
            // callback.
            BindingOperations.EnableCollectionSynchronization(ParamList, this);
            // The default view of an ObservableCollection is a ListCollectionView. Sorting by Name
            // is applied here once, and filters are swapped later.
            view = (ListCollectionView)CollectionViewSource.GetDefaultView(ParamList);
            view.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));

            // Through this handler, every item added gets a PropertyChanged subscription, which is
            // what turns a user edit into a write to the aircraft.
            ParamList.CollectionChanged += ParamList_CollectionChanged;

            _parameterMetaDataSource = SimpleIoc.Default.GetInstance<ParameterMetaDataSource>();
        }

        public override void Dispose()
        {
            // Undoes the synchronization and subscription set up in the constructor.
            BindingOperations.DisableCollectionSynchronization(ParamList);
            ParamList.CollectionChanged -= ParamList_CollectionChanged;
        }

        protected override async void ReadParams()
        {
            if (SelectedCopterEty != null && SelectedCopterEty.Copter is EHCopter)
            {
                EHCopter copter = SelectedCopterEty.Copter as EHCopter;

                // The flag is raised before loading so that Value assignments made while the list
                // fills are not written back.
                IsGettingOrSavingParams = true;
                // Removing from the end with RemoveAt raises a Remove event per item, which
                // detaches each item's handler.
                for (var index = ParamList.Count - 1; index >= 0; index--)
                {
                    ParamList.RemoveAt(index);
                }
                try
                {
                    // Each parameter received is passed to _addFullParamAction. A failure is only
                    // logged, and the flag is reset either way.
                    await copter.GetParamListAsync(_addFullParamAction);
                }
                catch (Exception ex)
                {
                    LogHelper.MainLog.Debug($"参数列表读取失败:{ex.Message}");
                }
                IsGettingOrSavingParams = false;
            }
        }

        protected async void WriteOneParam(EHCopter copter, FullParamModel paramModel, float newValue)
        {
            if(copter == null)
            {
                return;
            }

            IsGettingOrSavingParams = true;

            try
            {
                // The value is read back after setting it, so the model shows what the aircraft
                // actually holds. The assignment happens while the flag is raised, so it does not
                // start another write.
                await copter.SetParamAsync(paramModel.Name, newValue);
                float curValue = await copter.GetParamAsync(paramModel.Name);

                paramModel.Value = curValue;
            }
            catch (Exception)
            {
                // On any failure the model falls back to OldValue, which is the value captured
                // when the parameter was loaded.
                paramModel.Value = paramModel.OldValue;
            }

            IsGettingOrSavingParams = false;
        }

        protected void UpdateFilterSetting()
        {
            // Assigning a new Filter makes the view re-filter. The lambda reads SearchText and
            // IsEnabledComparedValue each time it runs. For example, with comparison on, an item
            // with Value 1.0 and compared value 1.0 is hidden. One with compared value 2.0 stays
            // visible, and one with no compared value is hidden. The name match is case-sensitive.
            view.Filter = (object item) =>
            {
                FullParamModel model = (item as FullParamModel);
                if (SearchText != null && !model.Name.Contains(SearchText))
                    return false;
                if (IsEnabledComparedValue)
                {
                    if (model.ComparedValue.HasValue)
                    {
                        if (model.ComparedValue.Value == model.Value)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                return true;
            };
        }

        private void ParamList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Remove are handled. Other actions leave the existing subscriptions as
            // they are.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (object item in e.NewItems)
                {
                    (item as INotifyPropertyChanged).PropertyChanged += Item_PropertyChanged;
                }
            }
            else
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (object item in e.OldItems)
                {
                    (item as INotifyPropertyChanged).PropertyChanged -= Item_PropertyChanged;
                }
            }
        }

        private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only Value changes count, and only when no read or write is in progress, so writes
            // made by code don't loop back.
            if (e.PropertyName == nameof(FullParamModel.Value) && !IsGettingOrSavingParams)
            {
                var item = sender as FullParamModel;
                WriteOneParam(SelectedCopterEty.Copter as EHCopter, item, item.Value);
            }
        }

        private void _addFullParamAction(string paramId, float? value)
        {
            // A missing value becomes 0. OldValue starts equal to it so that a failed write can
            // restore it.
            float val = value.GetValueOrDefault(0);
            FullParamModel full_param = new FullParamModel()
            {
                Name = paramId,
                Value = val,
                OldValue = val,
            };

            // Attaches the descriptive metadata when the source knows the name.
            if (_parameterMetaDataSource.TryGetValue(full_param.Name, out ParameterMetaDataSource.Item item))
            {
                full_param.Intro = item;
            }
            if(_mapComparedParams.TryGetValue(full_param.Name, out float comparedVal))
            {
                full_param.ComparedValue = comparedVal;
            }

            ParamList.Add(full_param);
        }

        protected override void OnSelectedCopterModelsChanged(SelectedCopterModelsChangedMvvmMsg msg)
        {
            // Switching aircraft empties the list and clears the search. Clearing SearchText also
            // rebuilds the filter.
            base.OnSelectedCopterModelsChanged(msg);
            ParamList.Clear();
            SearchText = null;
        }
    }
}
