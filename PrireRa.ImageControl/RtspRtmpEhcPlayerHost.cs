/*
 * Runs an external player process for RTSP, RTMP and viasys URLs by building its launch arguments,
 * reading its frame-status text and sending it zoom commands. AddArguments builds the launch
 * string from the URL scheme and the desired window name. AnalyzeFrameDataString parses a status
 * line split on '=' to decide whether frames are arriving. The four zoom methods post window
 * messages to the handle held in the inherited _processContextCurr, so zoom commands reach the
 * player only after that context and its window handle are set.
 */
using System;

namespace PrireRa.ImageControl
{
    /// <summary>
    /// RTSP RTMP EhcPlayer 视频播放器实现
    /// </summary>
    public class RtspRtmpEhcPlayerHost : ProcessPlayHostBase
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public RtspRtmpEhcPlayerHost()
        {
        }

        /// <summary>
        ///  停止播放机的鼠标事件实模拟
        /// </summary>
        public override void StopZoomIn()
        {
            // Does nothing while there is no current process context or its window handle is still
            // zero, so it is harmless to call before the player window exists.
            if (this._processContextCurr != null && this._processContextCurr.HWnd != IntPtr.Zero)
            {
                PostMessage(this._processContextCurr.HWnd, (int)ProtocolContact.WIN32_WndMessage.StopZoomIn, IntPtr.Zero, IntPtr.Zero);
            }
        }

        /// <summary>
        /// 停止播放机的鼠标事件实模拟
        /// </summary>
        public override void StopZoomOut()
        {
            if (this._processContextCurr != null && this._processContextCurr.HWnd != IntPtr.Zero)
            {
                PostMessage(this._processContextCurr.HWnd, (int)ProtocolContact.WIN32_WndMessage.StopZoomOut, IntPtr.Zero, IntPtr.Zero);
            }
        }

        /// <summary>
        /// 开始播放机的鼠标事件实模拟
        /// </summary>
        public override void ZoomIn()
        {
            // Uses the same guard as the stop methods, and StopZoomIn sends the matching stop
            // message for this start message.
            if (this._processContextCurr != null && this._processContextCurr.HWnd != IntPtr.Zero)
            {
                PostMessage(this._processContextCurr.HWnd, (int)ProtocolContact.WIN32_WndMessage.StartZoomIn, IntPtr.Zero, IntPtr.Zero);
            }
        }

        /// <summary>
        ///  开始播放机的鼠标事件实模拟
        /// </summary>
        public override void ZoomOut()
        {
            if (this._processContextCurr != null && this._processContextCurr.HWnd != IntPtr.Zero)
            {
                PostMessage(this._processContextCurr.HWnd, (int)ProtocolContact.WIN32_WndMessage.StartZoomOut, IntPtr.Zero, IntPtr.Zero);
            }
        }

        /// <summary>
        /// 解析收像机传出的帧数据信息字符串
        /// </summary>
        /// <param name="content"></param>
        /// <param name="url"></param>
        /// <param name="bHasGotFrame"></param>
        /// <returns></returns>
        protected override bool AnalyzeFrameDataString(string content, string url, out bool bHasGotFrame)
        {
            // Set first so that every early return leaves it false.
            bHasGotFrame = false;
            if (!string.IsNullOrEmpty(content))
            {
                // For example, "a=25/fps=fps=800App/s" splits into ["a", "25/fps", "fps",
                // "800App/s"], and that string counts as a frame.
                string[] strArr = content.Split(new char[] { '=' });
                if (strArr.Length > 3)
                {
                    int len;
                    // The second part must be a number followed by "/" and the third part, so
                    // "25/fps" with "fps" leaves "25". Anything else rejects the line.
                    if (strArr[1].EndsWith("/" + strArr[2]))
                    {
                        if (!int.TryParse(strArr[1].Replace("/" + strArr[2], string.Empty), out len))
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                    if (strArr[3].EndsWith("App/s"))
                    {
                        int bit;
                        // Strips the fixed prefix text and the "App/s" suffix before parsing.
                        // Replace removes every occurrence, not only the trailing one, so
                        // "800App/s" yields 800.
                        if (!int.TryParse(strArr[3].Replace("32 bits/appsink0: App/s", string.Empty).Replace("App/s", string.Empty), out bit))
                        {
                            return false;
                        }
                        if (bit > 0)
                        {
                            bHasGotFrame = true;
                        }

                        // Returns true even when the number is zero, meaning the line parsed but
                        // no frame was reported.
                        return true;
                    }

                    return false;
                }

                return false;
            }

            return false;
        }

        /// <summary>
        /// 为启动 EhcPlayer 增加参数
        /// </summary>
        /// <param name="url"></param>
        /// <param name="desiredWinName"></param>
        /// <param name="parenthWnd"></param>
        /// <returns></returns>
        protected override string AddArguments(string url, string desiredWinName, IntPtr parenthWnd)
        {
            try
            {
                // The Uri constructor throws on a null or malformed url. The catch below turns
                // that into an empty argument string.
                Uri uri = new Uri(url);
                string s = uri.Scheme.ToLower();
                switch (s)
                {
                    case "rtsp":
                        return @"-im=TCPEmbedded -fd=1 -tn=" + desiredWinName + @" -rt=" + url;
                    case "rtmp":
                        return @"-im=TCPEmbedded -fd=1 -tn=" + desiredWinName + @" -rt=" + url;
                    case "viasys":
                        // This is the only scheme whose arguments leave out the -rt= URL. Every
                        // other scheme, including unknown ones, passes the URL.
                        return @"-im=TCPEmbedded -fd=1 -tn=" + desiredWinName + @"";
                    default:
                        return @"-im=TCPEmbedded -fd=1 -tn=" + desiredWinName + @" -rt=" + url;
                }
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

    }
}
