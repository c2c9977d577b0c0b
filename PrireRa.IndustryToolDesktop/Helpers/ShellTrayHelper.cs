/*
 * Shows or hides the Windows taskbar by finding the Shell_TrayWnd window and calling ShowWindow
 * with 9 (SW_RESTORE) or 0 (SW_HIDE).
 */
using System.Runtime.InteropServices;

namespace PrireRa.IndustryToolDesktop.Helpers
{
    public class ShellTrayHelper
    {
        [DllImport("user32.dll")]

        private static extern int ShowWindow(int hwnd, int nCmdShow);

        [DllImport("user32.dll")]

        private static extern int FindWindow(string lpClassName, string lpWindowName);

        public static void ShowShellTray(bool isEnabled)
        {
            ShowWindow(FindWindow("Shell_TrayWnd", null), isEnabled ? 9 : 0);

        }
    }
}
