namespace PrireRa.IndustryToolDesktop.Managers
{
    /// <summary>
    /// Priority of a spoken alert: VoiceSpeaker keeps one item per priority (index) and a higher one interrupts a lower.
    /// </summary>
    public enum VoicePriority
    {
        Lowest,
        Low,
        Normal,
        High,
        Highest,
    }
}
