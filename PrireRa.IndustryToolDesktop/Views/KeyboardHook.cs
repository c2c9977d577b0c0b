using System;
using System.Windows.Input;
using System.Windows.Interop;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// 键盘按下/松开: 钩住窗口的消息(WM_KEYDOWN/WM_KEYUP, 含 Alt 组合), 不管焦点在哪个控件上
    /// </summary>
    public class KeyboardHook
    {
        private const int WM_KEYDOWN = 0x0100, WM_KEYUP = 0x0101, WM_SYSKEYDOWN = 0x0104, WM_SYSKEYUP = 0x0105;

        private HwndSource _source;

        public event EventHandler<HookEventArgs> Down;

        public event EventHandler<HookEventArgs> Up;

        public bool StartHook(IntPtr windowHandle)
        {
            StopHook();
            _source = HwndSource.FromHwnd(windowHandle);
            _source?.AddHook(WndProc);
            return _source != null;
        }

        public void StopHook()
        {
            _source?.RemoveHook(WndProc);
            _source = null;
        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_KEYDOWN || msg == WM_SYSKEYDOWN)
            {
                Down?.Invoke(this, new HookEventArgs { Key = KeyInterop.KeyFromVirtualKey(wParam.ToInt32()) });
            }
            else if (msg == WM_KEYUP || msg == WM_SYSKEYUP)
            {
                Up?.Invoke(this, new HookEventArgs { Key = KeyInterop.KeyFromVirtualKey(wParam.ToInt32()) });
            }
            return IntPtr.Zero;
        }
    }

    public class HookEventArgs : EventArgs
    {
        public Key Key { get; set; }
    }
}
