namespace PrireRa.IndustryToolDesktop.ViewModel
{
    /// <summary>
    /// Connection constants: the copter's Wi-Fi direct address and the exe-config key of the last typed IP:port
    /// </summary>
    public static class ConstParms
    {
        public const string WifiConnectionIp = "192.168.4.1";

        public const string SettingLastIpInput = "LastIpInput";
    }
}
