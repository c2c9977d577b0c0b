namespace PrireRa.CopterDispatcher.Net.Protocols
{
    /// <summary>
    /// What kind of client a command client is.
    /// </summary>
    public enum NetClientType
    {
    }
}
