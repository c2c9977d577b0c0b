using System.Net;

namespace PrireRa.Communication
{
    /// <summary>
    /// 发往飞机(或转发服务器) ip:port 的 UDP 连接
    /// </summary>
    public class UdpConnection : UdpConnectionBase
    {
        public string Ip { get; }
        public int Port { get; }

        public UdpConnection(string ip, int port, int localPort = 0) : base(localPort)
        {
            Ip = ip;
            Port = port;
        }

        public override string SuggestedId => "Udp_" + Ip + ":" + Port;
        public override string SuggestedName => Ip + ":" + Port;
        protected override IPEndPoint RemoteEndPoint => new IPEndPoint(IPAddress.Parse(Ip), Port);
    }
}
