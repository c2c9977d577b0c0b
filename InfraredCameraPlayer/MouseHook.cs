/*
 * Installs a Windows mouse hook on the thread that owns a given form and turns left and right
 * button presses and releases into MouseDown and MouseUp events. StartHook must run first, because
 * it stores the hook handle that HOOKProcReturn and StopHook both pass back to Windows. Windows
 * calls HOOKProcReturn for each mouse message on that thread. It decodes the message and always
 * passes it on to the next hook.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace InfraredCameraPlayer
{
    class MouseHook
    {
        /// <summary>
        /// Hook handle from SetWindowsHookEx; 0 means no hook is installed or installing failed.
        /// </summary>
        int hHook = 0;
        public event EventHandler<MouseEventArgs> MouseDown;
        public event EventHandler<MouseEventArgs> MouseUp;
        public delegate int HookProc(int nCode, IntPtr wParam, IntPtr lParam);
        Form HookControlForm;
        /// <summary>
        /// Kept in a field so the delegate stays reachable while Windows holds a pointer to it; a
        /// collected delegate would crash the next callback.
        /// </summary>
        HookProc MouseHookProcedure;

        /// <summary>
        /// Standard Windows mouse message codes that arrive in wParam; any other code, such as a
        /// move, wheel or double click, raises no event.
        /// </summary>
        private const int WM_LBUTTONDOWN = 0x201;
        private const int WM_LBUTTONUP = 0x202;
        private const int WM_RBUTTONDOWN = 0x204;
        private const int WM_RBUTTONUP = 0x205;

        [DllImport("user32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        public static extern int SetWindowsHookEx(int idHook, HookProc lpfn, IntPtr hInstance, int threadId);

        [DllImport("user32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        public static extern bool UnhookWindowsHookEx(int idHook);

        [DllImport("user32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        public static extern int CallNextHookEx(int idHook, int nCode, IntPtr wParam, IntPtr lParam);

        [StructLayout(LayoutKind.Sequential)]
        public class POINT
        {
            public int x;
            public int y;
        }

        /// <summary>
        /// Sequential layout mirrors the Windows MOUSEHOOKSTRUCT that lParam points to; only pt is
        /// read.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class MouseHookStruct
        {
            public POINT pt;
            public int hwnd;
            public int wHitTestCode;
            public int dwExtraInfo;
        }

        [DllImport("user32.dll")]
        private static extern IntPtr GetForegroundWindow();
        [DllImport("User32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        public static extern int GetWindowThreadProcessId(IntPtr hwnd, int ID);

        public bool StartHook(Form HookControl)
        {
            HookControlForm = HookControl;
            MouseHookProcedure = new HookProc(HOOKProcReturn);
            // A zero module handle with a thread id installs the hook for that one thread, so only
            // mouse messages for windows on the form's UI thread reach the callback.
            hHook = SetWindowsHookEx((int)HookType.WH_MOUSE, MouseHookProcedure, IntPtr.Zero, GetWindowThreadProcessId(HookControlForm.Handle, 0));
            if (hHook == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns false when Windows rejects the handle, for example 0 before any successful
        /// StartHook.
        /// </summary>
        public bool StopHook()
        {
            return UnhookWindowsHookEx(hHook);
        }

        private enum HookType : int
        {
            WH_JOURNALRECORD = 0,
            WH_JOURNALPLAYBACK = 1,
            WH_KEYBOARD = 2,
            WH_GETMESSAGE = 3,
            WH_CALLWNDPROC = 4,
            WH_CBT = 5,
            WH_SYSMSGFILTER = 6,
            WH_MOUSE = 7,
            WH_HARDWARE = 8,
            WH_DEBUG = 9,
            WH_SHELL = 10,
            WH_FOREGROUNDIDLE = 11,
            WH_CALLWNDPROCRET = 12,
            WH_KEYBOARD_LL = 13,
            WH_MOUSE_LL = 14
        }

        private int HOOKProcReturn(int nCode, IntPtr wParam, IntPtr lParam)
        {
            // Windows requires negative codes to be passed on untouched, without reading lParam.
            if (nCode < 0)
            {
                return CallNextHookEx(hHook, nCode, wParam, lParam);
            }
            else
            {
                // The hook point is in screen coordinates, so the events carry screen positions,
                // not positions relative to the form.
                MouseHookStruct mouse = (MouseHookStruct)Marshal.PtrToStructure(lParam, typeof(MouseHookStruct));

                //接收鼠标摁下事件
                int x = mouse.pt.x;
                int y = mouse.pt.y;

                switch (wParam.ToInt32())
                {
                    case WM_LBUTTONDOWN:
                        // Each event reports one click and zero wheel delta.
                        MouseDown?.Invoke(this, new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
                        break;

                    case WM_LBUTTONUP:
                        MouseUp?.Invoke(this, new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
                        break;

                    case WM_RBUTTONDOWN:
                        MouseDown?.Invoke(this, new MouseEventArgs(MouseButtons.Right, 1, x, y, 0));
                        break;

                    case WM_RBUTTONUP:
                        MouseUp?.Invoke(this, new MouseEventArgs(MouseButtons.Right, 1, x, y, 0));
                        break;

                    default:
                        break;
                }

                // Passing the message on keeps later hooks and the form's own handling working.
                return CallNextHookEx(hHook, nCode, wParam, lParam);
            }
        }
    }
}
