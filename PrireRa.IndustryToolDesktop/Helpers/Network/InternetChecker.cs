using System;
using System.Net.NetworkInformation;
using System.Threading.Tasks;

namespace PrireRa.IndustryToolDesktop.Helpers.Network
{
    /// <summary>
    /// Watches whether this machine has a usable network (SystemEnvir.InternetChecker): ConnectionStateChanged is
    /// raised on each change once BeginCheckingInternetEnvir has started the watch.
    /// Its own namespace: its callers name SystemEnvir's property InternetChecker beside the Helpers namespace.
    /// </summary>
    public class InternetChecker
    {
        private const int Interval = 3000;
        private bool _isChecking;

        public event Action<bool> ConnectionStateChanged;

        public bool IsConnected { get; private set; }

        public void BeginCheckingInternetEnvir()
        {
            if (_isChecking)
            {
                return;
            }
            _isChecking = true;
            Task.Run(async () =>
            {
                while (true)
                {
                    var connected = NetworkInterface.GetIsNetworkAvailable();
                    if (connected != IsConnected)
                    {
                        IsConnected = connected;
                        ConnectionStateChanged?.Invoke(connected);
                    }
                    await Task.Delay(Interval);
                }
            });
        }
    }
}
