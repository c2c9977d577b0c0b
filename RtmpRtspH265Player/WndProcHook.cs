/*
 * Subclasses a Win32 window by swapping its window procedure for a managed callback that raises
 * MessageRecived for each message and then forwards it to the previous procedure.
 * OverrideWindowProc must run before RestoreWindowProc, because restoring writes back the pointer
 * that overriding saved in _oldWinProc. One WndProcEventArgs instance is reused for every message,
 * so handlers should copy its values rather than keep the object.
 */
using System;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using static PrireRa.ImageControl.ProtocolContact;
using H265PlayerLib;

namespace RtmpRtspH265Player {
    class WndProcHook {
        public event EventHandler<WndProcEventArgs> MessageRecived;
        private const int GWL_WNDPROC = -4;
        /// <summary>
        /// Held in a field so the delegate stays reachable while native code holds its function
        /// pointer; if it were collected, the window would call into freed code.
        /// </summary>
        private WinProcCallback _newWinProcCallback;
        private IntPtr _oldWinProc;
        private IntPtr _hWnd;
        private readonly WndProcEventArgs _eventArgs = new WndProcEventArgs();

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int
            dwNewLong);

        [DllImport("user32.dll")]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll", EntryPoint = "SetWindowLongPtr")]
        private static extern IntPtr SetWindowLongPtr64(IntPtr hWnd, int nIndex,
            IntPtr dwNewLong);

        /// <summary>
        /// In a 64-bit process (IntPtr.Size 8) SetWindowLongPtr is used; in a 32-bit process,
        /// SetWindowLong takes the pointer as an int, which fits in that process.
        /// </summary>
        private static IntPtr SetWindowProc(IntPtr hWnd, IntPtr newProc) {
            return IntPtr.Size == 8
                ? SetWindowLongPtr64(hWnd, GWL_WNDPROC, newProc)
                : (IntPtr)SetWindowLong(hWnd, GWL_WNDPROC, newProc.ToInt32());
        }

        [DllImport("user32.dll")]
        private static extern IntPtr CallWindowProc(IntPtr lpPrevWndFunc,
            IntPtr hWnd, uint uMsg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        private static extern IntPtr FindWindow(string lpClassName, string
            lpWindowName);

        public bool OverrideWindowProc(IntPtr hWnd) {
            _newWinProcCallback = MessageReceived;
            _hWnd = hWnd;
            IntPtr value = Marshal.GetFunctionPointerForDelegate(
                _newWinProcCallback);
            _oldWinProc = SetWindowProc(_hWnd, value);
            // The call returns the previous procedure, so a zero result is treated as failure.
            return _oldWinProc != IntPtr.Zero;
        }

        public bool RestoreWindowProc() {
            return SetWindowProc(_hWnd, _oldWinProc) != IntPtr.Zero;
        }

        private IntPtr MessageReceived(IntPtr hwnd, uint uMsg,
            IntPtr wParam, IntPtr lParam) {
            // These values are overwritten on each message, so handlers see only the current
            // message.
            _eventArgs.Msg = uMsg;
            _eventArgs.Wparam = wParam;
            _eventArgs.Lparam = lParam;
            MessageRecived?.Invoke(this, _eventArgs);
            // Every message reaches the saved procedure and its result is returned, so handlers
            // observe messages without changing how the window handles them.
            return CallWindowProc(_oldWinProc, hwnd, uMsg, wParam, lParam);
        }

        private delegate IntPtr WinProcCallback(IntPtr hwnd, uint uMsg,
            IntPtr wParam, IntPtr lParam);
    }

    public class WndProcEventArgs : EventArgs {
        public uint Msg { get; set; }
        public IntPtr Wparam { get; set; }
        public IntPtr Lparam { get; set; }
    }
}
