/*
 * Drives a WPF page that lists drone parameter settings and lets the user create, edit, cancel,
 * save and delete them. The list comes from a paged collection view model, with local preset
 * settings inserted at its head once the first batch has been requested. Messenger registrations
 * keep the speed unit, preset texts and the tab-leave prompt in step until Dispose unregisters
 * them. Edit state lives in SelectedDroneParmSetting plus two flags: one says the form is open,
 * the other whether it holds a new, unsaved item or an existing one. The selected item's
 * PropertyChanged is hooked so edits set IsModified, and saves and deletes change the list only
 * when SystemEnvir.DataProvider reports success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight.CommandWpf;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Views;
using System.ComponentModel;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    /// <summary>
    /// 无人机参数配置列表类
    /// </summary>
    public class DroneParmSettingViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        #region 字段
        /// <summary>
        /// Set true only by the create command. It tells save and the tab-leave prompt that the
        /// selected item is new and not yet in the list, so it must be added rather than updated.
        /// </summary>
        private bool _isCreatNotEdit = false;
        /// <summary>
        /// True while the create or edit form is open; every save and cancel path sets it back to
        /// false.
        /// </summary>
        private bool _isEditOrCreatDroneParmSetting = false;
        private DroneParmSetting _selectedDroneParmSetting = null;
        private SpeedUnitType _speedUnitType;
        /// <summary>
        /// Counter appended to new default names. It only grows, so the third create in this view
        /// model's life gets suffix 3 even if earlier creations were cancelled.
        /// </summary>
        private int _newSetIndex = 0;

        private readonly GetDroneParmSettingPageListViewModel _droneParmSettingCollection;
        #endregion

        #region 命令
        private ICommand _CreatNewDroneParmSettingCommand;
        public ICommand CreatNewDroneParmSettingCommand
        {
            get
            {
                // Created on first access and cached in the backing field, so bindings always get
                // the same instance; the other commands follow the same pattern.
                return _CreatNewDroneParmSettingCommand ?? (_CreatNewDroneParmSettingCommand = new GalaSoft.MvvmLight.Command.RelayCommand(() => DoCreatNewDroneParmSettingCommand()));
            }
        }

        private ICommand _SaveCreatDroneParmSetting;
        public ICommand SaveCreatDroneParmSetting
        {
            get
            {
                return _SaveCreatDroneParmSetting ?? (_SaveCreatDroneParmSetting = new GalaSoft.MvvmLight.Command.RelayCommand(() => DoSaveDroneParmSetting()));
            }
        }

        private ICommand _EditDroneSettingItemCommand;
        public ICommand EditDroneSettingItemCommand
        {
            get
            {
                // The parameter is the clicked element, and its DataContext supplies the list item
                // to edit.
                return _EditDroneSettingItemCommand ?? (_EditDroneSettingItemCommand = new GalaSoft.MvvmLight.Command.RelayCommand<FrameworkElement>(item => DoEditDroneSettingItemCommand(item)));
            }
        }

        private ICommand _CancelEditOrCreatDroneParmSetting;
        public ICommand CancelEditOrCreatDroneParmSetting
        {
            get
            {
                return _CancelEditOrCreatDroneParmSetting ?? (_CancelEditOrCreatDroneParmSetting = new GalaSoft.MvvmLight.Command.RelayCommand( () => DoCancelCreatOrEditCommand()));
            }
        }

        private ICommand _SaveEditDroneParmSetting;
        public ICommand SaveEditDroneParmSetting
        {
            get
            {
                return _SaveEditDroneParmSetting ?? (_SaveEditDroneParmSetting = new GalaSoft.MvvmLight.Command.RelayCommand(() => DoSaveEditCommand()));
            }
        }

        private ICommand _DeleteDroneSettingItemCommand;
        public ICommand DeleteDroneSettingItemCommand
        {
            get
            {
                return _DeleteDroneSettingItemCommand ?? (_DeleteDroneSettingItemCommand = new GalaSoft.MvvmLight.Command.RelayCommand<FrameworkElement>(item => DoDeleteDroneSettingItemCommand(item)));
            }
        }

        private ICommand _SelectionChangedCommand;
        public ICommand SelectionChangedCommand
        {
            get
            {
                return _SelectionChangedCommand ?? (_SelectionChangedCommand = new GalaSoft.MvvmLight.Command.RelayCommand<SelectionChangedEventArgs>(e => { }));
            }
        }
        #endregion

        #region 属性

        public DroneParmSetting SelectedDroneParmSetting
        {
            get { return _selectedDroneParmSetting; }
            set
            {
                var old = _selectedDroneParmSetting;
                // Set returns false when the same instance is assigned again. Handlers move only
                // on a real change, so an item is never subscribed twice and only the current
                // selection is watched for edits.
                if (base.Set(() => this.SelectedDroneParmSetting, ref _selectedDroneParmSetting, value))
                {
                    if (old != null)
                    {
                        old.PropertyChanged -= DroneParmSetting_PropertyChanged;
                    }
                    if (_selectedDroneParmSetting != null)
                    {
                        _selectedDroneParmSetting.PropertyChanged += DroneParmSetting_PropertyChanged;
                    }
                }
            }
        }

        public bool IsEditOrCreatDroneParmSetting
        {
            get { return _isEditOrCreatDroneParmSetting; }
            set { base.Set(() => this.IsEditOrCreatDroneParmSetting, ref _isEditOrCreatDroneParmSetting, value); }
        }
        public bool IsCreatNotEdit
        {
            get { return _isCreatNotEdit; }
            set { base.Set(() => this.IsCreatNotEdit, ref _isCreatNotEdit, value); }
        }
        public SpeedUnitType SpeedUnitType
        {
            get { return _speedUnitType; }
            set { base.Set(() => SpeedUnitType, ref _speedUnitType, value); }
        }
        public GetDroneParmSettingPageListViewModel DroneParmSettingCollection { get { return _droneParmSettingCollection; } }

        #endregion
        public DroneParmSettingViewModel()
        {
            _droneParmSettingCollection = new GetDroneParmSettingPageListViewModel();
            InitForDroneParmSettingList();
        }

        public void Dispose()
        {
            DisposeForDroneParmSettingList();
        }
        /// <summary>
        /// The constructor starts this without waiting and returns before the list is filled.
        /// Messages are registered before the first await, so unit, culture and tab messages are
        /// handled even while the first batch is loading.
        /// </summary>
        private async void InitForDroneParmSettingList()
        {
            // 注册消息广播
            base.MessengerInstance.Register<ChangedSpeedUnitMvvmMsg>(this, OnChangedSpeedUnit);
            base.MessengerInstance.Register<MainViewTabControlSelectionChangedMvvmMsg>(this, OnMainViewTabControlSelectionChanged);
            base.MessengerInstance.Register<LocalCultureChangedMvvmMsg>(this, OnChangedLocalCulture);
            // 异步请求第一批次的参数配置列表（刷新时先清空列表）
            await _droneParmSettingCollection.RaiseFirstRequestDataAsync();
            try
            {
                // 将本地缺省的参数配置方案加入列表，排在用户的方案之前
                var index = 0;
                // Inserting at a rising index rather than at 0 keeps the presets in the helper's
                // order. With three presets they land at positions 0, 1 and 2, ahead of the loaded
                // items.
                foreach (var item in DroneParmSettingHelper.PreDroneParmSettings)
                {
                    _droneParmSettingCollection.Collection.Insert(index++, item);
                } 
            }
            catch (Exception)
            {

            } 
        }
        /// <summary>
        /// 销毁当前生命周期
        /// </summary>
        private void DisposeForDroneParmSettingList()
        {
            // Disposes the owned paged collection, then unregisters each handler; until Dispose is
            // called the messenger keeps delivering to this instance.
            DroneParmSettingCollection.Dispose();

            base.MessengerInstance.Unregister<ChangedSpeedUnitMvvmMsg>(this, OnChangedSpeedUnit);
            base.MessengerInstance.Unregister<MainViewTabControlSelectionChangedMvvmMsg>(this, OnMainViewTabControlSelectionChanged);
            base.MessengerInstance.Unregister<LocalCultureChangedMvvmMsg>(this, OnChangedLocalCulture);
        }
        /// <summary>
        /// Copies each editable field back from the EFEntity values on the same object, undoing
        /// in-memory edits. A field added to the form must be added here too, or cancel will keep
        /// its edited value.
        /// </summary>
        private void RecoverOldValueByEfEty(DroneParmSetting setting)
        {
            setting.Name = setting.EFEntity.Name; 
            setting.Description = setting.EFEntity.Description;
            setting.TakeOffHeight = setting.EFEntity.TakeOffHeight;
            setting.ReturnHeight = setting.EFEntity.ReturnHeight;
            setting.HorizontalCruiseSpeed = setting.EFEntity.HorizontalCruiseSpeed;
            setting.MaxMicroControlFlySpeed = setting.EFEntity.MaxMicroControlFlySpeed;
            setting.LedStatus = setting.EFEntity.LedStatus;
            setting.LowBatteryReturn = setting.EFEntity.LowBatteryReturn;
            setting.DisConnectReturn = setting.EFEntity.DisConnectReturn;
            setting.AutoVideo = setting.EFEntity.AutoVideo;
        }
        #region MVVM消息处理

        private void OnChangedSpeedUnit(ChangedSpeedUnitMvvmMsg e)
        {
            // Stored for view bindings; the list items themselves are not touched here.
            this.SpeedUnitType = e.Type;
        }
        private void OnChangedLocalCulture(LocalCultureChangedMvvmMsg e)
        {
            // 只更新本地缺省的方案（不可修改），用户的方案保留其名称
            var presets = _droneParmSettingCollection.Collection.Where(s => !s.CanModify).ToList();
            var texts = DroneParmSettingHelper.PreDroneParmSettings.ToList();
            // Pairing is by position, not by identity: the first non-modifiable item gets the
            // first preset's texts, and so on, stopping at the shorter list. For example, 4 such
            // items and 3 texts update only the first 3. This relies on the presets still sitting
            // at the head in helper order, as inserted at startup.
            for (var i = 0; i < presets.Count && i < texts.Count; i++)
            {
                presets[i].Name = texts[i].Name;
                presets[i].Description = texts[i].Description;
            }

            // Raised for the collection property as a whole so bindings reread it after the
            // renames.
            RaisePropertyChanged("DroneParmSettingCollection");
        }
        private void OnMainViewTabControlSelectionChanged(MainViewTabControlSelectionChangedMvvmMsg e)
        {
            if (e.OldIndex == 3)// from drone parm setting
            {
                LogHelper.MainLog.Debug($"Changing TabControl from DroneParmSettingView");

                // Captured now because the prompt runs later, after the current dispatcher work,
                // when the selection may already have changed.
                var setting = SelectedDroneParmSetting;
                if (setting != null && setting.IsModified)
                {
                    // Posted at Loaded priority rather than shown inline, so the message box
                    // appears after the tab switch has been processed.
                    Application.Current.MainWindow.Dispatcher.BeginInvoke(
                                     System.Windows.Threading.DispatcherPriority.Loaded,
                                     new Action(() =>
                                     {
                                         var rs = PrireRaMessageBox.Show(App.LangMgr.GetResource("DroneParmSettingSave"), App.LangMgr.GetResource("MessageBox_Tip"), PrireraMessageBoxButton.YesNo, PrireraMessageBoxImage.Question);
                                         if (rs == MessageBoxResult.Yes)
                                         {
                                             // Yes saves only items the user may modify; for other
                                             // items, answering Yes still discards the changes
                                             // through cancel.
                                             if (setting.CanModify)
                                             {
                                                 // The flag picks which save runs: a new item must go
                                                 // through the add path, which also appends it to the
                                                 // list.
                                                 if (IsCreatNotEdit)
                                                 {
                                                     this.SaveCreatDroneParmSetting.Execute(null);
                                                 }
                                                 else
                                                 {
                                                     this.SaveEditDroneParmSetting.Execute(null);
                                                 }
                                             }
                                             else
                                             {
                                                 // do not change something wrongly to  original.
                                                 this.CancelEditOrCreatDroneParmSetting.Execute(null);
                                             }
                                         }
                                         else if (rs == MessageBoxResult.No)
                                         {
                                             // No discards the changes. Cancel restores the stored
                                             // values of an edited item and drops an unsaved new
                                             // one.
                                             this.CancelEditOrCreatDroneParmSetting.Execute(null);
                                         }
                                         else if (rs == MessageBoxResult.Cancel)
                                         {
                                             e.IsInterrupt = true;
                                         }
                                     }
                                     ));
                }
            }
        }
        #endregion
        #region 对象事件处理
        private void DroneParmSetting_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var setting = sender as DroneParmSetting;
            if (setting != null)
            {
               // Any property other than LocalizationResources counts as a user edit, so changes
               // to that one property never raise the save prompt on leaving the tab.
               if(e.PropertyName != "LocalizationResources")
                    setting.IsModified = true;
            }
        }
        #endregion
        #region 命令处理
        private void DoCreatNewDroneParmSettingCommand()
        {
            LogHelper.MainLog.Debug($"CreatNewDroneParmSettingCommand");
            _newSetIndex++;
            var setting = new DroneParmSetting
            {
                Name = App.LangMgr.GetResource("MacroOtherName") + _newSetIndex.ToString(),
                Description = App.LangMgr.GetResource("MacroOtherDescription"),
                TakeOffHeight = 15,
                ReturnHeight = 15,
                HorizontalCruiseSpeed = 18,
                MaxMicroControlFlySpeed = 18,
                LedStatus = Constraint.LedStatusOn,
                LowBatteryReturn = Constraint.LowBatteryReturnOn,
                DisConnectReturn = Constraint.DisConnectReturnOn,
                AutoVideo = Constraint.AutoVideoOn,
                CanModify = true
            };
            // The new item is only selected, not added to the list. It joins the collection on a
            // successful save, so cancelling simply drops it.
            SelectedDroneParmSetting = setting;
            IsCreatNotEdit = true;
            IsEditOrCreatDroneParmSetting = true;

        }

        /// <summary>
        /// Nothing awaits this async void method, so provider failures are caught and reported here
        /// instead of reaching the caller.
        /// </summary>
        private async void DoSaveDroneParmSetting()
        {
            LogHelper.MainLog.Debug($"SaveDroneParmSettingCommand");
            try
            {
                if (SelectedDroneParmSetting != null)
                {
                    // The item is appended only when the provider returns true. On false or an
                    // exception it is never added and is lost once the form closes.
                    if (await SystemEnvir.DataProvider.AddDroneParmSetting(SystemEnvir.UserName, SelectedDroneParmSetting))
                    {
                        DroneParmSettingCollection.Collection.Add(SelectedDroneParmSetting);
                    }
                }
            }
            catch (Exception ex) 
            {
                LogHelper.MainLog.Error(ex);
                PrireRaMessageBox.Show(App.LangMgr.GetResource("TipNeworkError"), "", PrireraMessageBoxButton.Close, PrireraMessageBoxImage.Information, null);
            }
            // Runs after success, failure or exception alike, so the form always closes.
            IsCreatNotEdit = false;
            IsEditOrCreatDroneParmSetting = false;
            LogHelper.MainLog.Debug($"SaveDroneParmSettingCommand End");
        }

        private void DoEditDroneSettingItemCommand(FrameworkElement e)
        {
                // Selecting moves the PropertyChanged hook to this item, so later edits in the
                // form set its IsModified.
                SelectedDroneParmSetting = (e.DataContext as DroneParmSetting);
                LogHelper.MainLog.Debug($"EditDroneSettingItemCommand");
                IsCreatNotEdit = false;
                IsEditOrCreatDroneParmSetting = true;
        }

        private void DoCancelCreatOrEditCommand()
        {
            LogHelper.MainLog.Debug($"CancelCreatOrEditCommand");
            // Only existing modifiable items have stored values to restore; a new item was never
            // added to the list, and presets are left as they are.
            if (SelectedDroneParmSetting.CanModify && IsCreatNotEdit == false)
            {
                RecoverOldValueByEfEty(SelectedDroneParmSetting);
                // Cleared after the restore because the restoring assignments may go through the
                // watched setters and set the flag again via the change handler.
                SelectedDroneParmSetting.IsModified = false;
            }
            IsCreatNotEdit = false;
            // Clearing the selection also unhooks the item's PropertyChanged handler.
            SelectedDroneParmSetting = null;
            IsEditOrCreatDroneParmSetting = false;
        }

        private async void DoSaveEditCommand()
        {
            LogHelper.MainLog.Debug($"SaveEditCommand");
            try
            {
                if (SelectedDroneParmSetting != null)
                {
                    if (await SystemEnvir.DataProvider.UpdateDroneParmSetting(SystemEnvir.UserName, SelectedDroneParmSetting))
                    {
                        // Cleared only on a true result. On false or an exception the item keeps
                        // IsModified and its edited values, although the form closes.
                        SelectedDroneParmSetting.IsModified = false;
                    }
                }
            }
            catch (Exception ex) 
            {
                LogHelper.MainLog.Error(ex);
                PrireRaMessageBox.Show(App.LangMgr.GetResource("TipNeworkError"), "", PrireraMessageBoxButton.Close, PrireraMessageBoxImage.Information, null);
            }
            IsEditOrCreatDroneParmSetting = false;
            LogHelper.MainLog.Debug($"SaveEditCommand End");
        }

        private async void DoDeleteDroneSettingItemCommand(FrameworkElement e)
        {
            // Selecting before confirming makes the item the watched selection while the dialog is
            // open.
            SelectedDroneParmSetting = (e.DataContext as DroneParmSetting);
            if (SelectedDroneParmSetting != null)
            {
                LogHelper.MainLog.Debug($"DeleteDroneSettingItemCommand");
                var rs = PrireRaMessageBox.Show(App.LangMgr.GetResource("TipConfirmDeleteData"), App.LangMgr.GetResource("MessageBox_Tip"), PrireraMessageBoxButton.YesNo, PrireraMessageBoxImage.Question);
                if (rs == MessageBoxResult.Yes)
                {
                    try
                    {
                        // Removed from the list only when the provider reports success. The
                        // selection is cleared either way unless the call throws.
                        if (await SystemEnvir.DataProvider.DeleteDroneParmSetting(SystemEnvir.UserName, SelectedDroneParmSetting))
                            _droneParmSettingCollection.Collection.Remove(SelectedDroneParmSetting);
                        SelectedDroneParmSetting = null;
                        LogHelper.MainLog.Debug($"DeleteDroneSettingItemCommand End");
                    }
                    catch (Exception ex)
                    {
                        LogHelper.MainLog.Error(ex);
                        PrireRaMessageBox.Show(App.LangMgr.GetResource("TipNeworkError"), "", PrireraMessageBoxButton.Close, PrireraMessageBoxImage.Information, null);
                    }
                }
                else
                {
                    LogHelper.MainLog.Debug($"CancelDeleteDroneSettingItemCommand");
                }
            }
            else
            {
                // Reached when the clicked element's DataContext is not a DroneParmSetting.
                PrireRaMessageBox.Show(App.LangMgr.GetResource("TipInvalidProject"), "", PrireraMessageBoxButton.Close, PrireraMessageBoxImage.Information, null);
            }
        }
        #endregion
    }
}
