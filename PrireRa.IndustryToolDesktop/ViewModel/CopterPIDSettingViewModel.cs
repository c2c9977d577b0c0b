/*
 * Edits the PID parameters of the selected copter. Choosing a copter subscribes to its property
 * changes and exposes its PIDParams as SelectedPIDParams, whose parameters are each subscribed so
 * that edits mark them modified. ReadParams fills every parameter from the copter in the
 * background while IsInitializating is set, so the loaded values become the OldValue baseline
 * rather than edits. Saving writes the modified parameters one at a time through WriteOneParam,
 * and cancelling restores each modified value from OldValue.
 */
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Models;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using System.Linq;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using System.ComponentModel;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    public class CopterPIDSettingViewModel : FSParamsViewModelBase
    {
        #region fileds

        private PIDParamsBase _selectedPIDParams;

        private ICommand _SaveParamsCommand;
        private ICommand _CancelModifiedCommand;

        #endregion

        #region props

        /// <summary>
        /// 选中的飞行器实体
        /// </summary>
        public override CopterModel SelectedCopterEty
        {
            get => _selectedCopterEty;
            set
            {
                var oldCopterEty = _selectedCopterEty;
                // Handlers move from the old copter to the new one only when the value actually
                // changed, so assigning the same copter twice does not subscribe it twice.
                if (Set(nameof(SelectedCopterEty), ref _selectedCopterEty, value))
                {
                    // 订阅新无人机的动态参数的属性更改事件
                    if (oldCopterEty != null)
                    {
                        oldCopterEty.PropertyChanged -= SelectedCopterEty_PropertyChanged;
                    }

                    if (_selectedCopterEty != null)
                    {
                        _selectedCopterEty.PropertyChanged += SelectedCopterEty_PropertyChanged;
                        // Going through the SelectedPIDParams setter re-attaches the per-parameter
                        // handlers to the new copter's parameter set.
                        SelectedPIDParams = _selectedCopterEty.PIDParams;
                    }
                    else SelectedPIDParams = null;
                }
            }
        }

        public PIDParamsBase SelectedPIDParams
        {
            get => _selectedPIDParams;
            set
            {
                var oldValue = _selectedPIDParams;
                // Detaching from the old set first means edits to a previously selected copter's
                // parameters no longer reach Item_PropertyChanged.
                if (Set(nameof(SelectedPIDParams), ref _selectedPIDParams, value))
                {
                    if (oldValue != null)
                    {
                        foreach (PIDParamModel item in oldValue.AllParams)
                        {
                            item.PropertyChanged -= Item_PropertyChanged;
                        }
                    }

                    if (_selectedPIDParams != null)
                    {
                        foreach (PIDParamModel item in _selectedPIDParams.AllParams)
                        {
                            item.PropertyChanged += Item_PropertyChanged;
                        }
                    }
                }
            }
        }

        public ICommand SaveParamsCommand => _SaveParamsCommand ?? (_SaveParamsCommand = new RelayCommand(SaveParamsCommand_Executed));
        public ICommand CancelModifiedCommand => _CancelModifiedCommand ?? (_CancelModifiedCommand = new RelayCommand(CancelModifiedCommand_Executed));

        #endregion

        #region ctor

        #endregion

        #region methods

        /// <summary>
        /// 读取数据
        /// </summary>
        protected override async void ReadParams()
        {
            var copterModel = SelectedCopterEty;
            // Returns without reading while another read or save is running, or when no copter
            // connection is available.
            if (IsGettingOrSavingParams || copterModel == null || copterModel.Copter == null)
                return;

            IsGettingOrSavingParams = true;
            Percent = 0;
            // While this flag is set, Item_PropertyChanged copies each arriving value into
            // OldValue, so loaded values are not marked as modified.
            copterModel.PIDParams.IsInitializating = true;
            // A new token source is made for each read. Cancellation is checked only between
            // parameters, so a request already in flight still finishes.
            _readParamsCTS = new CancellationTokenSource();

            await Task.Run(async () =>
            {
                foreach (var item in copterModel.PIDParams.AllParams)
                {
                    item.Value = 0; // 为了让所有设参都能改变，要有100%的值被赋值到，这样才会改变
                }

                var value_cout = 0f;
                foreach (PIDParamModel item in copterModel.PIDParams.AllParams)
                {
                    if (_readParamsCTS.IsCancellationRequested) break; // 点击了取消按钮则停止读参任务
                    try
                    {
                        var value = await copterModel.Copter.GetParamAsync(item.Name);
                        item.Value = value;
                        // The counter is read before it is incremented. With 4 parameters, Percent
                        // shows 0, 0.25, 0.5 and 0.75 after the successive reads, and the final
                        // assignment below sets it to 1.
                        Percent = value_cout / copterModel.PIDParams.AllParams.Count();
                    }
                    catch (TimeoutException)
                    {
                        // A timeout skips only this parameter. The parameter keeps the value 0 set
                        // above, and the counter still advances.
                        LogHelper.MainLog.Debug($"{item.Name}的读取超时，继续下个参数读取");
                    }
                    catch (Exception ex)
                    {
                        // Any other failure ends the loop and leaves the remaining parameters at
                        // 0; the completion steps below still run.
                        LogHelper.MainLog.Debug($"{item.Name}的读取失败，停止读参任务:{ex.Message}");
                        break;
                    }
                    value_cout++;
                }

                // Runs after a normal finish, a cancel or a caught failure alike, clearing the
                // busy flag and initializing mode.
                Percent = 1;
                IsGettingOrSavingParams = false;
                copterModel.PIDParams.IsInitializating = false;
            });
        }

        /// <summary>
        /// 写入一个参数到飞行器
        /// </summary>
        /// <param name="paramEty"></param>
        /// <returns></returns>
        private async Task WriteOneParam(ParamModel paramEty)
        {
            // Captured once, so the checks and the write use the same copter even if the selection
            // changes during the await.
            var copterModel = SelectedCopterEty;
            // 避免过程中切换飞行器
            if (copterModel != null && copterModel.Copter != null && copterModel.PIDParams == SelectedPIDParams)
            {
                paramEty.IsEnabledWriting = false;
                try
                {
                    LogHelper.MainLog.Debug($"WriteOneParam:{paramEty.Name}:{paramEty.Value}");
                    await copterModel.Copter.SetParamAsync(paramEty.Name, paramEty.Value);
                    // True marks success. Both failure paths set null, which
                    // SaveParamsCommand_Executed treats as not written.
                    paramEty.IsSucceedWriting = true;
                }
                catch (TimeoutException)
                {
                    LogHelper.MainLog.Debug("超时，放弃本次参数写入任务");
                    paramEty.IsSucceedWriting = null;
                }
                catch (Exception ex)
                {
                    LogHelper.MainLog.Debug($"参数写入失败:{ex.Message}");
                    paramEty.IsSucceedWriting = null;
                }
                paramEty.IsEnabledWriting = true;
            }
        }
        #endregion

        #region events handlers

        protected override void SelectedCopterEty_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Follows only a PIDParams change on the currently selected copter; a replaced
            // parameter set is rebound through SelectedPIDParams.
            if (e.PropertyName == nameof(CopterModel.PIDParams) && sender == SelectedCopterEty)
            {
                if (SelectedCopterEty != null)
                {
                    SelectedPIDParams = SelectedCopterEty.PIDParams;
                }
                else SelectedPIDParams = null;
            }
        }

        private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var copterModel = SelectedCopterEty;
            // Ignores events when the selected copter's parameter set no longer matches the one
            // bound here, such as during a switch.
            if (copterModel == null || copterModel.PIDParams != SelectedPIDParams)
                return;
            var paramEty = sender as PIDParamModel;
            if (paramEty != null)
            {
                if (e.PropertyName == nameof(paramEty.Value))
                {
                    // Outside initializing mode, IsModified compares against OldValue, so editing
                    // a value away and back to its loaded value clears the flag again.
                    if (SelectedPIDParams.IsInitializating)
                    {
                        // 前提是第一次的属性更改已经改变了旧值
                        paramEty.OldValue = paramEty.Value;
                    }
                    else
                    {
                        // 判断修改状态
                        paramEty.IsModified = paramEty.Value != paramEty.OldValue;
                    }
                }
            }
        }

        /// <summary>
        /// 保存参数
        /// </summary>
        private async void SaveParamsCommand_Executed()
        {
            LogHelper.MainLog.Debug("SaveParamsCommand_Executed");

            if (SelectedPIDParams == null)
                return;

            IsGettingOrSavingParams = true;
            // The query is lazy and is evaluated item by item during the loop; it selects only the
            // parameters flagged by Item_PropertyChanged.
            var toBeWritingParams = SelectedPIDParams.AllParams.Cast<PIDParamModel>().Where(x => x.IsModified);
            foreach (var item in toBeWritingParams)
            {
                await WriteOneParam(item);
                // Only a successful write adopts the new value as the baseline. A failed parameter
                // stays modified, so a later save retries it.
                if (item.IsSucceedWriting == true)
                {
                    // 写入成功了
                    item.OldValue = item.Value;
                    item.IsModified = false;
                }

                // Reset after each write so the next save starts without a leftover success mark.
                item.IsSucceedWriting = null;
            }
            IsGettingOrSavingParams = false;
        }

        /// <summary>
        /// 取消修改
        /// </summary>
        private void CancelModifiedCommand_Executed()
        {
            LogHelper.MainLog.Debug("CancelModifiedCommand_Executed");

            if (SelectedPIDParams != null)
            {
                // Initializing mode makes Item_PropertyChanged copy each restored value into
                // OldValue instead of recomputing IsModified, so the flag is cleared explicitly
                // below.
                SelectedPIDParams.IsInitializating = true;
                var toBeModifiedParams = SelectedPIDParams.AllParams.Cast<PIDParamModel>().Where(x => x.IsModified);
                foreach (var item in toBeModifiedParams)
                {
                    item.Value = item.OldValue;
                    item.IsModified = false;
                }
                SelectedPIDParams.IsInitializating = false;
            }
        }

        #endregion
    }
}
