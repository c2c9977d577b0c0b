namespace PrireRa.IndustryTool.Client.View.Browser
{
    /// <summary>
    /// 红外播放程序 (MediaPlayerController) 所用的 viewer 程序名（InfraredCameraPlayerHost 的 infrared: 参数首项）。
    /// </summary>
    public static class VpcAxControl
    {
        public const string DefaultMplayer2Fullname = "mplayer2";
    }
}
