/*
 * Holds the settings for one connection option. The port defaults to 5250, and only Name raises
 * change notification.
 */
using GalaSoft.MvvmLight;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
  public class AvailableConnectWay : ViewModelBase
  {
    public AvailableConnectWay()
    {
      Port = 5250;
    }

    private string _name;

    public string Name
    {
      get => _name;
      set => Set(nameof(Name), ref _name, value);
    }

    public ConnectTypeSelections Type { get; set; }
    public UdpIpType IpType { get; set; }
    public string Ip { get; set; }
    public int Port { get; set; }
  }
}
