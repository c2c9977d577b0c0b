/*
 * Gives a WPF window a DWM frame by setting a window attribute and extending the frame into the
 * client area. If the window has no native handle yet, the requested margins are kept in a static
 * map and a SourceInitialized handler repeats the attempt once the handle exists, then
 * unsubscribes itself.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Interop;
using static PrireRa.IndustryToolDesktop.Helpers.DropShadowHelper;

namespace PrireRa.IndustryToolDesktop.Helpers
{

    public static class DropShadowHelper
    {
        private static readonly Dictionary<Window, Margins> _map = new Dictionary<Window, Margins>();

        [System.Runtime.InteropServices.DllImport("dwmapi.dll", EntryPoint = "DwmSetWindowAttribute")]
        private static extern int DwmSetWindowAttribute(IntPtr hwnd, int attr, ref int attrValue, int attrSize);

        [System.Runtime.InteropServices.DllImport("dwmapi.dll", EntryPoint = "DwmExtendFrameIntoClientArea")]
        private static extern int DwmExtendFrameIntoClientArea(IntPtr hWnd, ref Margins pMarInset);

        public static void DropShadowToWindow(Window window, Margins? margin = null)
        {
            if (margin == null)
                margin = new Margins
                {
                    Left = 1,
                    Top = 1,
                    Right = 1,
                    Bottom = 1
                };

            // The entry is stored before the attempt so the deferred handler can find it, and a
            // later call for the same window replaces it.
            _map[window] = margin.Value;

            // The handler is subscribed only when the immediate attempt fails, for example because
            // the handle is still zero.
            if (!DropShadow(window, margin.Value))
                window.SourceInitialized += Window_SourceInitialized;
        }

        private static void Window_SourceInitialized(object sender, EventArgs e)
        {
            var window = (Window)sender;
            if (_map.TryGetValue(window, out Margins margin))
            {
                DropShadow(window, margin);
                // The handler is removed after one attempt, whether or not that attempt succeeds.
                window.SourceInitialized -= Window_SourceInitialized;
            }
        }

        
        private static bool DropShadow(Window window, Margins margin)
        {
            try
            {
                var source = new WindowInteropHelper(window);

                // A zero handle means the window has not been shown or initialized yet, and
                // returning false triggers the deferred retry.
                if (source.Handle == IntPtr.Zero)
                    return false;

                var attrValue = 2;

                // Attribute 2 is set to the value 2, and 4 is the byte size of the int passed by
                // reference. A zero result is success.
                if (DwmSetWindowAttribute(source.Handle, 2, ref attrValue, 4) == 0)
                {
                    // The frame extension uses a fixed inset of 1 on every side.
                    var marInset = new Margins { Bottom = 1, Left = 1, Right = 1, Top = 1 };

                    return DwmExtendFrameIntoClientArea(source.Handle, ref marInset) == 0;
                }
            }
            catch (Exception)
            {
                // Any exception is reported as false, the same as a failed native call.
                return false;
            }

            return false;
        }

        #region struct

        /// <summary>
        /// Field order is the layout marshalled to the native call, so the fields must not be
        /// reordered.
        /// </summary>
        public struct Margins
        {
            public int Left;
            public int Right;
            public int Top;
            public int Bottom;
        }

        #endregion
    }

}
