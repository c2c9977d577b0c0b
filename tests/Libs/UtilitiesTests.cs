using System;
using System.ComponentModel;
using System.Net;
using System.Net.Sockets;
using PrireRa.Utilities;
using Xunit;

namespace DorreVia.Tests.Libs
{
    public class UtilitiesTests
    {
        public enum Mode
        {
            [Description("Manual flight")] Manual = 0,
            Auto = 1
        }

        public class Waypoint
        {
            public string Name { get; set; }
            public double Altitude { get; set; }
        }

        [Fact]
        public void LocalIpIsAnIPv4AddressOtherThanLoopback()
        {
            var ip = IPAddress.Parse(IpAddressHelper.GetLocalIp());
            Assert.Equal(AddressFamily.InterNetwork, ip.AddressFamily);
            Assert.False(IPAddress.IsLoopback(ip));
        }

        [Fact]
        public void PortInUseIsNotAvailable()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint) listener.LocalEndpoint).Port;
            Assert.False(PortHelper.PortIsAvailable(port));
            listener.Stop();
            Assert.True(PortHelper.PortIsAvailable(port));
        }

        [Fact]
        public void SerializationRoundTrips()
        {
            var xml = new Waypoint { Name = "A1", Altitude = 120.5 }.SerializeToXml();
            var back = SerializationExtensions.DeserializeFromXml<Waypoint>(xml);
            Assert.Equal("A1", back.Name);
            Assert.Equal(120.5, back.Altitude);
            Assert.Equal(string.Empty, ((Waypoint) null).SerializeToJson());

            var bytes = new byte[] { 0xD3, 0x00, 0x13, 0x3E };
            Assert.Equal(bytes, BitConverter.ToString(bytes).BitConverterToStringReverseToBytes());
            Assert.Null("".BitConverterToStringReverseToBytes());
        }

        [Fact]
        public void EnumDescriptionFallsBackToNameAndUndefinedValueIsInvalid()
        {
            Assert.Equal("Manual flight", Mode.Manual.GetDescription());
            Assert.Equal("Auto", Mode.Auto.GetDescription());
            Assert.True(Mode.Auto.IsValid());
            Assert.False(((Mode) 7).IsValid());
        }

        [Fact]
        public void EndPointInfoMapsIPv6MappedAddressToIPv4()
        {
            var endPoint = new IPEndPoint(IPAddress.Parse("::ffff:127.0.0.1"), 14550);
            Assert.Equal("127.0.0.1:14550", endPoint.GetConnectionInfo());
            Assert.Equal(("127.0.0.1", 14550), endPoint.GetTuple());
        }
    }
}
