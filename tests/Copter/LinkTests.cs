using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using PrireRa.Communication;
using PrireRa.Copters;
using Xunit;

namespace DorreVia.Tests.Copter
{
    public class LinkTests
    {
        [Fact]
        public async Task Udp_connection_hands_out_one_datagram_over_several_reads()
        {
            int port = Payloads.Ports.FreeUdp();
            var connection = new UdpConnection("127.0.0.1", Payloads.Ports.FreeUdp(), port);
            await connection.OpenAsync();
            using (var sender = new UdpClient())
            {
                sender.Send(new byte[] { 1, 2, 3, 4, 5 }, 5, "127.0.0.1", port);
            }
            var buffer = new byte[8];
            var token = new CancellationTokenSource(30000).Token;
            Assert.Equal(3, await connection.ReadAsync(buffer, 0, 3, token));
            Assert.Equal(2, await connection.ReadAsync(buffer, 3, 3, token));
            Assert.Equal(new byte[] { 1, 2, 3, 4, 5, 0, 0, 0 }, buffer);
            connection.Close();
        }

        [Fact]
        public async Task Mission_read_without_an_answer_ends_in_timeout()
        {
            var copter = new EHCopter(new UdpConnection("127.0.0.1", Payloads.Ports.FreeUdp()), false, false);
            await copter.ConnectAsync();
            var result = await copter.ReadMissionListAsync(300);
            Assert.Equal(MissionReadWriteResultType.Timeout, result.Type);
            await copter.DisconnectAsync();
        }
    }
}
