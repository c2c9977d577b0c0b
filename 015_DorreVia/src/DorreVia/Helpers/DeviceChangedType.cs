namespace PrireRa.IndustryToolDesktop.Helpers
{
    /// <summary>
    /// USB device kinds USBPluginMonitor reports
    /// </summary>
    public enum DeviceType
    {
        UsbStorage,
        UsbToPort,
    }

    /// <summary>
    /// Plugged in or removed (USBPluginMonitor)
    /// </summary>
    public enum DeviceChangedType
    {
        Arrival,
        RevmoveComplete,
    }
}
