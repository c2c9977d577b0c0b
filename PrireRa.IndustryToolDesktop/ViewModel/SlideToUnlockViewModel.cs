/*
 * Backs a slide-to-unlock dialog for one copter. A full slide stops the copter's mission queue
 * monitor, hides its unlock controls and sends unlock requests 300 ms apart until the copter
 * reports unlocked. It then polls every 100 ms for about 10 seconds and closes the window with
 * DialogResult true once the copter is unlocked. One CancellationTokenSource is shared by that
 * flow and the cancel command, so closing the dialog stops any pending wait.
 */
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Models;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    /// <summary>
    /// “滑动到执行解锁”页面的 viewModel
    /// </summary>
    public class SlideToUnlockViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        CopterModel _selectedCopterEty = default;
        /// <summary>
        /// 当前面板对应的飞行器
        /// </summary>
        public CopterModel SelectedCopterEty
        { 
            get => _selectedCopterEty; 
            set => Set(ref _selectedCopterEty, value); 
        }

        /// <summary>
        /// Replaced on every unlock attempt. Cancelling it makes the pending Task.Delay throw
        /// TaskCanceledException, which the unlock command catches to end quietly.
        /// </summary>
        CancellationTokenSource _ctsForUnlockChecking;
        bool _isEnabledSlider = true;
        /// <summary>
        /// 是否启用滑块
        /// </summary>
        public bool IsEnabledSlider
        {
            get => _isEnabledSlider;
            set => Set(ref _isEnabledSlider, value);
        }

        int _Max = 10;
        /// <summary>
        /// 滑块最大值
        /// </summary>
        public int Max
        {
            get => _Max;
            protected set => Set(ref _Max, value);
        }

        int _Value;
        /// <summary>
        /// 滑块当前值
        /// </summary>
        public int Value
        {
            get => _Value;
            set => Set(ref _Value, value);
        }


        ICommand _CloseBtnCommand;
        /// <summary>
        /// 【取消】
        /// </summary>
        public ICommand CloseBtnCommand 
            => _CloseBtnCommand ??= new GalaSoft.MvvmLight.Command.RelayCommand<UIElement>(e =>
        {
            try
            {
                UIElement contentControl = e;
                Window window = Window.GetWindow(contentControl);
                window.Close();
            }
            catch (Exception ex)
            {
            }
            // Stops a running unlock or poll loop so that it does not later try to close a window
            // that is already gone.
            _ctsForUnlockChecking?.Cancel();
            IsEnabledSlider = true;
        });


        ICommand _UnlockCommand;
        /// <summary>
        /// 【滑动解锁】
        /// </summary>
        public ICommand UnlockCommand 
            => _UnlockCommand ??= new GalaSoft.MvvmLight.Command.RelayCommand<UIElement>(async e =>
        {
            Window win;
            if (Value != Max)
            {
                Value = 0;
                return;
            }

            // Keeps the user from starting a second unlock while this one is running.
            IsEnabledSlider = false;
            CopterModel ety = SelectedCopterEty;
            // The mission queue monitor is stopped before any unlock request is sent.
            if (ety.MissionQueueManager != null)
            {
                ety.MissionQueueManager.StopMonitor();
            }
            ety.IsShowSlideToUnlockView = false;
            ety.IsShowUnlockButton = false;

            ICopter copter = ety.Copter;
            CopterImplSharedPart copter_shared = copter as CopterImplSharedPart;
            _ctsForUnlockChecking = new CancellationTokenSource();
            int max = 3;
            try
            {
                // The post-decrement test passes for 3, 2, 1 and 0, so at most four unlock
                // requests are sent.
                while (max-- >= 0)
                {
                    // ConfigureAwait(false) lets the code after this point run off the UI thread,
                    // which is why window access below goes through the Dispatcher.
                    await copter.UnlockAsync().ConfigureAwait(false);
                    await Task.Delay(300, _ctsForUnlockChecking.Token).ConfigureAwait(false);

                    if (copter_shared.ArmState == ArmStateType.Unlocked || copter_shared.IsUnlocked)
                        break;
                }

                // The unlock button is shown again whether or not the retries reported success.
                ety.IsShowUnlockButton = true;
                LogHelper.MainLog.Debug("发送解锁");

                // Window.GetWindow is marshalled to the UI thread because this code may no longer
                // be running on it.
                win = e.Dispatcher.Invoke(() => Window.GetWindow(e));
                if (win != null)
                {
                    // 100 polls of 100 ms give about 10 seconds. If the copter never reports
                    // unlocked, the loop ends and the window stays open.
                    for (int i = 0; i < 100; i++)
                    {
                        await Task.Delay(100, _ctsForUnlockChecking.Token).ConfigureAwait(false);
                        if (copter_shared.IsUnlocked || copter_shared.ArmState == ArmStateType.Unlocked)
                        {
                            e.Dispatcher.Invoke(() =>
                            {
                                try
                                {
                                    // WPF throws when DialogResult is set on a window not shown
                                    // with ShowDialog, so the try keeps the Close below running.
                                    win.DialogResult = true;
                                }
                                catch
                                { }
                                win?.Close();
                                _ctsForUnlockChecking?.Cancel();
                                IsEnabledSlider = true;
                            });
                            break;
                        }
                    }
                }
                else
                {
                    // With no hosting window there is nothing to close, so the slider is enabled
                    // again to allow a retry.
                    IsEnabledSlider = true;
                }
            }
            catch (TaskCanceledException)
            {
            }
        });
    }
}
