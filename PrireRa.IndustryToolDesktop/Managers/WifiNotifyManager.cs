using System;
using System.Diagnostics;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;

namespace PrireRa.IndustryToolDesktop.Managers
{
    /// <summary>
    /// Watches the machine's Wi-Fi link (as PowerNotifyManager watches the battery) for SignalStatusViewModel.
    /// </summary>
    class WifiNotifyManager
    {
        public event EventHandler<WifiStatusChangedEventArgs> WifiStatusChanged;

        public void Init()
        {
            NetworkChange.NetworkAddressChanged += NetworkChange_NetworkAddressChanged;
            NotifyStatus();
        }

        public void Dispose()
        {
            NetworkChange.NetworkAddressChanged -= NetworkChange_NetworkAddressChanged;
        }

        private void NetworkChange_NetworkAddressChanged(object sender, EventArgs e)
        {
            NotifyStatus();
        }

        private void NotifyStatus()
        {
            var connected = NetworkInterface.GetAllNetworkInterfaces().Any(x =>
                x.NetworkInterfaceType == NetworkInterfaceType.Wireless80211 && x.OperationalStatus == OperationalStatus.Up);
            WifiStatusChanged?.Invoke(this, new WifiStatusChangedEventArgs
            {
                Status = connected ? WirelessConnectStatus.Connected : WirelessConnectStatus.Disconnected,
                WifiSignalQuality = connected ? GetSignalQuality() : 0,
            });
        }

        // the signal (0-100 %) that Windows reports for the connected network
        private static uint GetSignalQuality()
        {
            try
            {
                var info = new ProcessStartInfo("netsh", "wlan show interfaces") { UseShellExecute = false, RedirectStandardOutput = true, CreateNoWindow = true };
                using (var process = Process.Start(info))
                {
                    var match = Regex.Match(process.StandardOutput.ReadToEnd(), @"(\d+)%");
                    return match.Success ? uint.Parse(match.Groups[1].Value) : 0;
                }
            }
            catch (Exception)
            {
                return 0;
            }
        }
    }

    public enum WirelessConnectStatus
    {
        Disconnected,
        Connected,
    }

    public class WifiStatusChangedEventArgs : EventArgs
    {
        public WirelessConnectStatus Status { get; set; }
        public uint WifiSignalQuality { get; set; }
    }
}
