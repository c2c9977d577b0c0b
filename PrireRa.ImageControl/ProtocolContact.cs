using System;
using static PrireRa.ImageControl.FunnyLibrary;

namespace PrireRa.ImageControl
{
    public class ProtocolContact
    {

    /// <summary>
    /// BasicArgumentDefines
    /// </summary>
    public class BasicArgumentDefines
    {
        /// <summary>
        /// -window_title
        /// </summary>
        public const string WindowName = "window_title";

        /// <summary>
        /// -x
        /// </summary>
        public const string WindowLeft = "x";


        /// <summary>
        /// -y
        /// </summary>
        public const string WindowTop = "y";

        /// <summary>
        /// -parentHwnd
        /// </summary>
        public const string ParentHWnd = "parentHwnd";
    }

    /// <summary>
    /// WIN32 message enumeration
    /// </summary>
    public enum WIN32_WndMessage : int
    {
        /// <summary>
        /// Start zooming in.
        /// </summary>
        StartZoomIn = (int)WM.USER + 2,

        /// <summary>
        /// Stop zooming in.
        /// </summary>
        StopZoomIn = (int)WM.USER + 3,

        /// <summary>
        /// Start zooming out.
        /// </summary>
        StartZoomOut = (int)WM.USER + 4,

        /// <summary>
        /// Stop zooming out.
        /// </summary>
        StopZoomOut = (int)WM.USER + 5,

        /// <summary>
        /// Play video.
        /// </summary>
        PlayVideo = (int)WM.USER + 6,

        /// <summary>
        /// Stop video.
        /// </summary>
        StopVideo = (int)WM.USER + 7,

        // WM_USER itself, from which the players' own messages count.
        WM_USER = (int)WM.USER
    }

    /// <summary>
    /// Custom_WM
    /// </summary>
    public static int GetMaxValueOfWIN32WndMessage()
    {
        Array ws = Enum.GetValues(typeof(WIN32_WndMessage));
        return (int)ws.GetValue(ws.Length - 1);
    }
}
}
