namespace PrireRa.IndustryToolDesktop.Helpers
{
    /// <summary>
    /// Kind of device USBPluginMonitor reports.
    /// </summary>
    public enum DeviceType
    {
        UsbStorage,
        UsbToPort,
    }

    /// <summary>
    /// What happened to the device USBPluginMonitor reports.
    /// </summary>
    public enum DeviceChangedType
    {
        Arrival,
        RevmoveComplete,
    }
}
