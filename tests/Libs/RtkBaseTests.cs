using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using PrireRa.GPS;
using Xunit;

namespace DorreVia.Tests.Libs
{
    // No serial device here: the bytes the M8P would send go into UBloxM8P's own read queue and
    // its own ParseBuffer runs on them, as its reading thread does after each serial read.
    public class RtkBaseTests
    {
        // RTCM3 frame: 0xD3, 10-bit length 0x13, 19-byte message 1005, CRC-24Q (computed apart from the code)
        private static readonly byte[] Rtcm1005 = Hex("D300133ED000038A0EDA5B6A1C465192F40D783C612A866B5F");

        private static UBloxM8P NewReader()
        {
            var gps = (UBloxM8P) FormatterServices.GetUninitializedObject(typeof(UBloxM8P));
            Set(gps, "bufQueue", new Queue<byte>());
            Set(gps, "RTCMMessages", new ConcurrentQueue<byte[]>());
            return gps;
        }

        private static void Feed(UBloxM8P gps, params byte[][] chunks)
        {
            var queue = (Queue<byte>) typeof(UBloxM8P).GetField("bufQueue", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(gps);
            foreach (var b in chunks.SelectMany(c => c)) queue.Enqueue(b);
            typeof(UBloxM8P).GetMethod("ParseBuffer", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(gps, null);
        }

        private static void Set(object o, string field, object value) =>
            typeof(UBloxM8P).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(o, value);

        private static byte[] Hex(string s) =>
            Enumerable.Range(0, s.Length / 2).Select(i => Convert.ToByte(s.Substring(i * 2, 2), 16)).ToArray();

        // UBX NAV-SVIN (class 0x01, id 0x3B, 40-byte payload): valid at offset 36, active at 37
        private static byte[] NavSvin(byte valid, byte active)
        {
            var msg = new byte[48];
            msg[0] = 0xB5; msg[1] = 0x62; msg[2] = 0x01; msg[3] = 0x3B; msg[4] = 40;
            msg[6 + 36] = valid;
            msg[6 + 37] = active;
            byte a = 0, b = 0;
            for (var i = 2; i < 46; i++) { a += msg[i]; b += a; }
            msg[46] = a; msg[47] = b;
            return msg;
        }

        [Fact]
        public void RtcmFramesWithGoodCrcAreQueuedAndCorruptOnesDropped()
        {
            var gps = NewReader();
            var corrupt = (byte[]) Rtcm1005.Clone();
            corrupt[10] ^= 0x01;

            Feed(gps, corrupt, Rtcm1005);

            Assert.True(gps.HasRTCMMessages);
            Assert.Equal(Rtcm1005, gps.GetRTCMMessages());
            Assert.Null(gps.GetRTCMMessages());
        }

        [Fact]
        public void CorrectionIsReadyOnlyWhenSurveyInIsValidAndFinished()
        {
            var gps = NewReader();

            Feed(gps, NavSvin(valid: 0, active: 1));
            Assert.False(gps.IsCorrectionReady);

            Feed(gps, NavSvin(valid: 1, active: 0));
            Assert.True(gps.IsCorrectionReady);
        }
    }
}
