using System;
using System.Diagnostics;
using System.IO;

namespace PrireRa.IndustryToolDesktop.Helpers
{
    /// <summary>
    /// 触摸屏虚拟键盘(Windows 的 TabTip.exe); 软件设置里开启"自动虚拟键盘"后, 输入框获得焦点时弹出
    /// </summary>
    public static class TapTipHelper
    {
        public static bool IsEnabled { get; set; }

        public static void ShowVirtualKeyBoard()
        {
            if (!IsEnabled)
            {
                return;
            }
            string tabTip = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles), @"microsoft shared\ink\TabTip.exe");
            if (File.Exists(tabTip))
            {
                Process.Start(tabTip);
            }
        }
    }
}
