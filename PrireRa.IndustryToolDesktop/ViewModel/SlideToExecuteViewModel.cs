/*
 * Backs a slide-to-confirm dialog: the view binds a slider to Value and Max, and the confirm
 * command succeeds only when the slider sits exactly at Max. On success it resets the slider and
 * closes the hosting window with DialogResult true, so the code that opened the dialog sees a
 * confirmation. A short slide snaps the slider back to 0, and cancel closes the window and
 * re-enables the slider.
 */
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Models;
using System;
using System.Windows;
using System.Windows.Input;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    /// <summary>
    /// “滑动到执行起飞、归航”页面的 viewModel
    /// </summary>
    public class SlideToExecuteViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        CopterModel _SelectedCopterEty = default;
        /// <summary>
        /// 当前面板对应的飞行器
        /// </summary>
        public CopterModel SelectedCopterEty
        {
            get => _SelectedCopterEty;
            set => Set(ref _SelectedCopterEty, value);
        }

        bool _IsEnabledSlider = true;
        /// <summary>
        /// 是否启用滑块
        /// </summary>
        public bool IsEnabledSlider
        {
            get => _IsEnabledSlider;
            set => Set(ref _IsEnabledSlider, value);
        }

        /// <summary>
        /// Defaults to 10 and can only be changed by this class or a subclass; a full slide means
        /// Value equals it exactly.
        /// </summary>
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

        /// <summary>
        /// Created on first access and cached, so every binding gets the same command instance; the
        /// parameter is an element inside the window to be closed.
        /// </summary>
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
                   // Runs even when finding or closing the window threw, so the slider always ends
                   // up enabled.
                   IsEnabledSlider = true;
               });


        ICommand _TakeOffCommand;
        /// <summary>
        /// 【起飞】
        /// </summary>
        public ICommand TakeOffCommand
            => _TakeOffCommand ??= new GalaSoft.MvvmLight.Command.RelayCommand<UIElement>(e =>
               {
                   // Any stop short of Max counts as an incomplete slide; for example, releasing
                   // at 9 of 10 resets Value to 0 and leaves the window open.
                   if (Value != Max)
                   {
                       Value = 0; return;
                   }

                   // Reset before closing so that a reused view model starts from an empty,
                   // enabled slider.
                   IsEnabledSlider = true;
                   Value = 0;

                   Window window = Window.GetWindow(e);
                   // A true DialogResult is what the ShowDialog caller reads as confirmation.
                   window.DialogResult = true;
                   window.Close();
               });
    }
}
