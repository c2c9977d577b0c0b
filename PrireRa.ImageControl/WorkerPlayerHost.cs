using System;

namespace PrireRa.ImageControl
{
    /// <summary>
    /// 基于 WorkerBase 的播放进程 (GalreNix, InfraredCameraPlayer, RtmpRtspH265Player, Z36NPlayer) 的宿主
    /// </summary>
    public class WorkerPlayerHost : ProcessPlayHostBase
    {
        public override void ZoomIn() => Post(ProtocolContact.WIN32_WndMessage.StartZoomIn);

        public override void StopZoomIn() => Post(ProtocolContact.WIN32_WndMessage.StopZoomIn);

        public override void ZoomOut() => Post(ProtocolContact.WIN32_WndMessage.StartZoomOut);

        public override void StopZoomOut() => Post(ProtocolContact.WIN32_WndMessage.StopZoomOut);

        private void Post(ProtocolContact.WIN32_WndMessage msg)
        {
            if (this._processContextCurr != null && this._processContextCurr.HWnd != IntPtr.Zero)
            {
                PostMessage(this._processContextCurr.HWnd, (int)msg, IntPtr.Zero, IntPtr.Zero);
            }
        }

        /// <summary>
        /// 解析 WorkerBase 输出的帧信息行: "{ms} M - V:  0.001 fd= 60 aq= 0KB vq= {K}KB sq= 0B f= 0 / 0"
        /// </summary>
        protected override bool AnalyzeFrameDataString(string content, string url, out bool bHasGotFrame)
        {
            bHasGotFrame = false;
            if (!string.IsNullOrEmpty(content))
            {
                string[] strArr = content.Split('=');
                int kb;
                if (strArr.Length > 4 && strArr[2].EndsWith(" vq") && strArr[3].EndsWith("KB sq")
                    && int.TryParse(strArr[3].Replace("KB sq", string.Empty), out kb))
                {
                    bHasGotFrame = kb > 0;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 为 WorkerBase 播放进程增加参数: -window_title 名称 -x 宽 -y 高 URL
        /// </summary>
        protected override string AddArguments(string url, string desiredWinName, IntPtr parenthWnd)
        {
            return string.Format("-{0} {1} -x {2} -y {3} {4}",
                ProtocolContact.BasicArgumentDefines.WindowName, desiredWinName, (int)PlayerSize.Width, (int)PlayerSize.Height, url);
        }
    }
}
