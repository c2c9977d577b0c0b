using System.Linq;
using PrireRa.Protocols.MAVLink;
using Xunit;

namespace DorreVia.Tests.Copter
{
    public class MavlinkCodecTests
    {
        private static byte[] CommandAck() => MavlinkCodec.Pack(7, 1, 1, MSG.COMMAND_ACK, new byte[] { 0x90, 0x01, 0 });

        [Fact]
        public void A_frame_split_across_reads_is_put_together()
        {
            var frame = CommandAck();
            var parser = new MavlinkParser();
            Assert.Empty(parser.Parse(frame, 0, 4));
            var packets = parser.Parse(frame, 4, frame.Length - 4);
            var packet = Assert.Single(packets);
            Assert.Equal(MSG.COMMAND_ACK, packet.MessageId);
            Assert.Equal((byte)7, packet.Seq);
            Assert.Equal(new byte[] { 0x90, 0x01, 0 }, packet.Payload);
        }

        [Fact]
        public void A_frame_with_a_bad_crc_is_dropped_and_the_next_one_read()
        {
            var bad = CommandAck();
            bad[bad.Length - 1] ^= 0xFF;
            var good = CommandAck();
            var parser = new MavlinkParser();
            var packets = parser.Parse(bad.Concat(good).ToArray(), 0, bad.Length + good.Length);
            Assert.Single(packets);
            Assert.Equal(1, parser.DroppedCount);
        }

        [Fact]
        public void Crc_includes_the_message_crc_extra()
        {
            // GCS HEARTBEAT; checksum 0x2149 as the x25crc of the mavlink-mappings package gives it with CRC_EXTRA 50
            var frame = MavlinkCodec.Pack(0, 255, 190, MSG.HEARTBEAT, new byte[] { 0, 0, 0, 0, 6, 8, 0, 4, 3 });
            Assert.Equal(new byte[] { 0xFE, 9, 0, 255, 190, 0, 0, 0, 0, 0, 6, 8, 0, 4, 3, 0x49, 0x21 }, frame);
        }
    }
}
