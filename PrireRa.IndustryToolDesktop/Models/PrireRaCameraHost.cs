/*
 * Drives a stream player process: AddArguments builds its command line for rtsp and udp URLs, and
 * AnalyzeFrameDataString reads each status line to decide whether frames are still arriving. The
 * two fields carry state from one status line to the next, so that with an empty queue, a rate
 * value that stops changing is reported as frameless three seconds after its last change. Zoom
 * requests are accepted and ignored.
 */
using System;
using PrireRa.ImageControl;

namespace PrireRa.IndustryToolDesktop.Models
{
    class FFPlayPlayerHost : ProcessPlayHostBase
    {
        /// <summary>
        /// Time the stored rate value last changed; starting at the default DateTime makes the
        /// first check see an elapsed time far above three seconds.
        /// </summary>
        private DateTime _prevCheckFdTime = default(DateTime);
        /// <summary>
        /// Last rate value parsed from parts[1]; it starts at 0.
        /// </summary>
        private long _fd;

        #region 处理缩放操作

        /// <summary>
        /// Zooming has no effect for this host; all four zoom overrides are empty.
        /// </summary>
        public override void StopZoomIn()
        {
        }

        public override void StopZoomOut()
        {
        }

        public override void ZoomIn()
        {
        }

        public override void ZoomOut()
        {
        }

        #endregion

        #region 实现基类抽象方法

        protected override string AddArguments(string url, string desiredWinName, nint parenthWnd)
        {
            try
            {
                // Only the rtsp and udp schemes, in any letter case, get arguments; other schemes,
                // and a url that Uri cannot parse and throws on, yield an empty string.
                var url2Read = new Uri(url);
                var uriScheme = url2Read.Scheme.ToLower();
                if (uriScheme == "rtsp" || uriScheme == "udp")
                {
                    return "-i " + url +
                           " -window_title " + desiredWinName +
                           " -noborder";
                }

                return string.Empty;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        protected override bool AnalyzeFrameDataString(string content, string url, out bool bHasGotFrame)
        {
            var timeSpan = DateTime.Now - _prevCheckFdTime;
            bHasGotFrame = false;

            if (!string.IsNullOrEmpty(content))
            {
                // A recognized line has at least four '='-separated parts, with parts[1] ending in
                // " kb/s" and parts[3] ending in "KB sq"; anything else returns false with no
                // frame. Example: "a=512 kb/s=b=vq 40KB sq" parses rate 512 and queue 40, so it
                // returns true with a frame.
                var parts = content.Split('=');
                if (parts.Length <= 3)
                {
                    return false;
                }

                if (parts[1].EndsWith(" kb/s"))
                {
                    if (!int.TryParse(parts[1].Replace(" kb/s", string.Empty),
                            out var kbps))
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }

                if (parts[3].EndsWith("KB sq"))
                {
                    if (!int.TryParse(
                            parts[3].Replace("vq", string.Empty)
                                .Replace("KB sq", string.Empty),
                            out var videoQueueKb))
                    {
                        return false;
                    }

                    // With an empty queue, a frame is still reported while the rate differs from
                    // _fd or changed within the last three seconds; a rate that stays the same for
                    // longer stops frame reporting.
                    if (videoQueueKb > 0)
                    {
                        bHasGotFrame = true;
                    }
                    else if (
                        long.TryParse(
                            parts[1].Replace(" kb/s", string.Empty)
                                .Trim(), out var kbpsNow))
                    {
                        if (timeSpan.TotalSeconds <= 3.0 || _fd != kbpsNow)
                        {
                            bHasGotFrame = true;
                            if (_fd != kbpsNow)
                            {
                                _fd = kbpsNow;
                                _prevCheckFdTime = DateTime.Now;
                            }
                        }
                    }

                    // True means the line was understood, independently of whether a frame was
                    // reported.
                    return true;
                }
                else
                {
                    return false;
                }
            }

            return false;
        }

        #endregion
    }
}
