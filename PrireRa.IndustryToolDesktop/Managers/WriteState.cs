namespace PrireRa.IndustryToolDesktop.Managers
{
    /// <summary>写航线的结果</summary>
    public enum WriteState
    {
        Succeed,
        Failed,
        InBusy
    }
}
