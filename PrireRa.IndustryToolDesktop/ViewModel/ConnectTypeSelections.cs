namespace PrireRa.IndustryToolDesktop.ViewModel
{
    /// <summary>
    /// How the copter link is made (AvailableConnectWay.Type)
    /// </summary>
    public enum ConnectTypeSelections
    {
        COM,
        UDP,
        TCP,
    }
}
