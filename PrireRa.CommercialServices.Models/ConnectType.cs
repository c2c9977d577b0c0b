/*
 * Lists the kinds of connection transport, from Fake through Tcp.
 */
namespace PrireRa.CommercialServices.Models
{
    public enum ConnectType
    {
        Fake,
        SerialPort,
        Socket,
        Tcp,
    }
}
