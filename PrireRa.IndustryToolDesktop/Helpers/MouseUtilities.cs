/*
 * Reads the cursor position in screen pixels through Win32 GetCursorPos and converts it into
 * coordinates relative to a given WPF visual.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media;

namespace PrireRa.IndustryToolDesktop.Helpers
{

    public class MouseUtilities
    {
        /// <summary>
        /// Sequential layout matches the two-int Win32 POINT structure, so the struct can be passed
        /// by ref to the native calls.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]

        private struct Win32Point

        {

            public int X;

            public int Y;

        };



        [DllImport("user32.dll")]

        private static extern bool GetCursorPos(ref Win32Point pt);



        [DllImport("user32.dll")]

        private static extern bool ScreenToClient(System.IntPtr hwnd, ref Win32Point pt);



        public static Point GetMousePosition(Visual relativeTo)

        {

            Win32Point mouse = new Win32Point();

            GetCursorPos(ref mouse);

            // PointFromScreen maps the screen point into relativeTo's coordinate space, so the
            // result is negative when the cursor is above or left of the visual.
            return relativeTo.PointFromScreen(new Point(mouse.X, mouse.Y));

        }

    }

}
