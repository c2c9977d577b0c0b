using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Models;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    /// <summary>
    /// 显示待重新连接的飞机, 逐架重新连接(CoptersAutoReconnectView)
    /// </summary>
    public class CoptersAutoReconnectViewModel : ViewModelBase
    {
        private List<CopterModel> _CopterList;
        public List<CopterModel> CopterList
        {
            get { return _CopterList; }
            set { Set(ref _CopterList, value); }
        }

        private bool _IsReconnecting;
        public bool IsReconnecting
        {
            get { return _IsReconnecting; }
            set { Set(ref _IsReconnecting, value); }
        }

        /// <summary>
        /// 重新连接列表中未连接的飞机; 都连上时关闭窗口(DialogResult = true)
        /// </summary>
        public async Task<bool> ReconnectAsync()
        {
            IsReconnecting = true;
            foreach (var copterModel in CopterList ?? new List<CopterModel>())
            {
                var copter = copterModel.Copter;
                if (copter != null && !copter.IsConnected)
                {
                    try
                    {
                        await copter.ConnectAsync();
                    }
                    catch (Exception ex)
                    {
                        LogHelper.MainLog.Error(ex);
                    }
                }
            }
            IsReconnecting = false;
            return CopterList != null && CopterList.All(x => x.Copter != null && x.Copter.IsConnected);
        }

        private ICommand _ReconnectCommand;
        public ICommand ReconnectCommand
        {
            get
            {
                return _ReconnectCommand
                    ?? (_ReconnectCommand = new RelayCommand<UIElement>(async e =>
                    {
                        if (await ReconnectAsync())
                        {
                            CloseWindow(e, true);
                        }
                    }));
            }
        }

        private ICommand _CancelCommand;
        public ICommand CancelCommand
        {
            get
            {
                return _CancelCommand
                    ?? (_CancelCommand = new RelayCommand<UIElement>(e => CloseWindow(e, false)));
            }
        }

        private void CloseWindow(UIElement e, bool result)
        {
            var win = e == null ? null : Window.GetWindow(e);
            if (win != null)
            {
                win.DialogResult = result;
                win.Close();
            }
        }
    }
}
