namespace PrireRa.IndustryToolDesktop.Managers
{
    /// <summary>
    /// 回放状态
    /// </summary>
    public enum PlaybackPlayState
    {
        Stopped,
        Playing,
        Paused,
    }
}
