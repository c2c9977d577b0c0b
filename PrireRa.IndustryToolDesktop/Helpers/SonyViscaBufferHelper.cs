/*
 * Builds byte commands for a camera controlled over Sony VISCA, and decodes its replies to three
 * kinds of query. ContructPtrlPacket fills a fixed six-byte template for most commands.
 * ContructSetTimePacket builds the clock packet from the local time, because the general builder
 * throws for SetTime. The Get commands yield five-byte query packets, and the Analyze methods
 * decode replies after checking the length, the two leading bytes and the 0xFF end byte; on a
 * mismatch they return false with zero or null outputs. All members are static and keep no state.
 */
namespace PrireRa.IndustryToolDesktop.Helpers
{
    /// <summary>
    /// SONY-VISCA通讯code上的缓冲帮助器
    /// 直接读取通讯code上的对象缓冲可以提高效率
    /// </summary>
    public class SonyViscaBufferHelper
    {
        /// <summary>
        /// These values match the byte that AnalyzeAsStatus casts from packet[2]; a byte outside 0
        /// to 3 still casts and yields an unnamed State value rather than an error.
        /// </summary>
        public enum State
        { 
            Normal = 0,
            ImageError = 1,
            LensError = 2,
            OtherError = 3,
        }
        /// <summary>
        /// AnalyzeAsStatus casts this from packet[3]; the numbering jumps from 3 to 10, and any
        /// other byte becomes an unnamed WorkingState value.
        /// </summary>
        public enum WorkingState
        { 
            Recording = 0,
            NoRecording = 1,
            SDFull = 2,
            SDError = 3,
            Updating=10
        }
        /// <summary>
        /// 构造包进行发送
        /// </summary>
        /// <param name="comm"></param>
        /// <param name="value">只对有参数的命令有效</param>
        /// <param name="packet"></param>
        public static void ContructPtrlPacket(SonyViscaCommand comm,byte value, out byte[] packet)
        {
            // Every command starts from this template; control commands change only bytes 3 and 4,
            // so the last 0xFF stays as the terminator.
            byte[] packet2 = new byte[] { 0x81, 0x01, 0x04, 0x00, 0x00, 0xFF };
            // The value argument is copied into byte 4 only for ZoomTo, FocusTo, FogAnti,
            // ShowOSDInRecording, ShowOSDInSnap and SetMinFocusDistance; every other case ignores
            // it.
            switch (comm)
            {
                case SonyViscaCommand.StopZooming:
                    packet2[3] = 0x07;
                    packet2[4] = 0x00;
                    break;
                case SonyViscaCommand.KeepZoomingIn:
                    packet2[3] = 0x07;
                    packet2[4] = 0x02;
                    break;
                case SonyViscaCommand.KeepZoomingOut:
                    packet2[3] = 0x07;
                    packet2[4] = 0x03;
                    break;
                case SonyViscaCommand.ZoomTo:
                    packet2[3] = 0x57;
                    packet2[4] = value;
                    break;
                case SonyViscaCommand.StopFocusing:
                    packet2[3] = 0x08;
                    packet2[4] = 0x00;
                    break;
                case SonyViscaCommand.KeepFocusingNear:
                    packet2[3] = 0x08;
                    packet2[4] = 0x02;
                    break;
                case SonyViscaCommand.KeepFocusingFar:
                    packet2[3] = 0x08;
                    packet2[4] = 0x03;
                    break;
                case SonyViscaCommand.FocusTo:
                    packet2[3] = 0x07;
                    packet2[4] = value;
                    break;
                case SonyViscaCommand.AutoFocus:
                    packet2[3] = 0x38;
                    packet2[4] = 0x02;
                    break;
                case SonyViscaCommand.ManualFocus:
                    packet2[3] = 0x38;
                    packet2[4] = 0x03;
                    break;
                case SonyViscaCommand.Focus:
                    packet2[3] = 0x18;
                    packet2[4] = 0x01;
                    break;
                case SonyViscaCommand.BLMode:
                    packet2[3] = 0x01;
                    packet2[4] = 0x02;
                    break;
                case SonyViscaCommand.ColorMode:
                    packet2[3] = 0x01;
                    packet2[4] = 0x03;
                    break;
                case SonyViscaCommand.AutoMode:
                    packet2[3] = 0x51;
                    packet2[4] = 0x02;
                    break;
                case SonyViscaCommand.StartRecording:
                    packet2[3] = 0x71;
                    packet2[4] = 0x01;
                    break;
                case SonyViscaCommand.StopRecording:
                    packet2[3] = 0x71;
                    packet2[4] = 0x00;
                    break;
                case SonyViscaCommand.TakePhoto:
                    packet2[3] = 0x71;
                    packet2[4] = 0x03;
                    break;
                case SonyViscaCommand.DeleteSDFiles:
                    packet2[3] = 0x71;
                    packet2[4] = 0x31;
                    break;
                case SonyViscaCommand.UpdateFromSD:
                    packet2[3] = 0x71;
                    packet2[4] = 0x34;
                    break;
                case SonyViscaCommand.FogAnti:
                    packet2[3] = 0xA0;
                    packet2[4] = value;
                    break;
                case SonyViscaCommand.ShowOSDInRecording:
                    packet2[3] = 0xA3;
                    packet2[4] = value;
                    break;
                case SonyViscaCommand.ShowOSDInSnap:
                    packet2[3] = 0xA4;
                    packet2[4] = value;
                    break;
                case SonyViscaCommand.SetMinFocusDistance:
                    packet2[3] = 0xA2;
                    packet2[4] = value;
                    break;
                case SonyViscaCommand.SetTime:
                    // Callers must send SetTime to ContructSetTimePacket instead, since this throw
                    // leaves the out packet unassigned.
                    throw new System.NotSupportedException("函数内部不支持设置时间相关的包，请用另外的函数生成包");
                case SonyViscaCommand.GetMinFocusDistance:
                    // Query form: byte 1 becomes 0x09 and 0xFF is written at index 4, so once
                    // Resize drops the last template byte the result is the five bytes 81 09 04 A2
                    // FF.
                    packet2[1] = 0x09;
                    packet2[3] = 0xA2;
                    packet2[4] = 0xFF;
                    System.Array.Resize(ref packet2, 5);
                    break;
                case SonyViscaCommand.GetZoomPosition:
                    packet2[1] = 0x09;
                    packet2[3] = 0x47;
                    packet2[4] = 0xFF;
                    System.Array.Resize(ref packet2, 5);
                    break;
                case SonyViscaCommand.GetStatus:
                    packet2[1] = 0x09;
                    packet2[3] = 0x71;
                    packet2[4] = 0xFF;
                    System.Array.Resize(ref packet2, 5);
                    break;
                // Any command not listed here falls through without an error and yields the
                // unchanged template 81 01 04 00 00 FF.
                default:
                    break;
            }
            packet = packet2;
        }
        /// <summary>
        /// 根据当前时间构造一个设定相机时间的数据包
        /// </summary>
        /// <param name="packet"></param>
        public static void ContructSetTimePacket(out byte[] packet)
        {
            // The packet uses local time, not UTC.
            var dtNow = System.DateTime.Now;
            // Each date part goes in as one plain binary byte, and the year is sent as its offset
            // from 2000, so 2025 becomes 25 (0x19); the byte cast keeps only the low eight bits of
            // each value.
            packet = new byte[] {
                0x81,
                0x01,
                0x04,
                0x57,
                (byte)(dtNow.Year-2000),
                (byte)(dtNow.Month),
                (byte)(dtNow.Day),
                (byte)(dtNow.Hour),
                (byte)(dtNow.Minute),
                (byte)(dtNow.Second),
                0xFF
                };
        }
        /// <summary>
        /// 解析查询变倍值的回复数据包
        /// </summary>
        /// <param name="packet"></param>
        /// <param name="pos"></param>
        /// <returns></returns>
        public static bool AnalyzeAsZoomPosition(byte[] packet, out ushort pos)
        {
            // Only the low nibble of bytes 2 to 5 counts, and each nibble is written out in
            // decimal before parsing, so 0x01 0x02 0x03 0x04 gives "1234" and pos 1234. A nibble
            // above 9 adds two digits: 0x0F in all four gives "15151515", which exceeds ushort, so
            // TryParse returns false and pos is 0.
            if (packet != null && packet.Length >= 7 && packet[0] == 0x90 && packet[1] == 0x50 && packet[6] == 0xFF)
                return ushort.TryParse($"{packet[2] % 16}{packet[3] % 16}{packet[4] % 16}{packet[5] % 16}", out pos);
            else
            { 
                pos = 0;
                return false;
            }
        }
        /// <summary>
        /// 解析查询当前最小对焦距离的包
        /// </summary>
        /// <param name="packet"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool AnalyzeAsMinFocusPacket(byte[] packet, out byte value)
        {
            // Byte 3 must be zero, so a reply 90 50 xx 00 FF yields xx unchanged; a longer packet
            // also passes as long as these positions match.
            if (packet != null && packet.Length >= 5 && packet[0] == 0x90 && packet[1] == 0x50 && packet[3] == 0 && packet[4] == 0xFF)
            {
                value = packet[2];
                return true;
            }
            else 
            {
                value = 0;
                return false;
            }
        }
        /// <summary>
        /// 解析查询状态的包
        /// </summary>
        /// <param name="packet"></param>
        /// <param name="state"></param>
        /// <param name="state2"></param>
        /// <param name="sdPercent"></param>
        /// <returns></returns>
        public static bool AnalyzeAsStatus(byte[] packet, out State? state, out WorkingState? state2, out byte? sdPercent)
        {
            // Bytes 2, 3 and 4 are taken as raw fields with no range check, and sdPercent is
            // passed on as sent, so a value above 100 is not rejected.
            if (packet != null && packet.Length >=6 && packet[0] == 0x90 && packet[1] == 0x50 && packet[5]== 0xFF)
            {
                state = (State)packet[2];
                state2 = (WorkingState)packet[3];
                sdPercent = packet[4];
                return true;
            }
            else 
            {
                // The nulls let a caller tell a rejected packet apart from a valid reply whose
                // fields are all zero, which reads as Normal, Recording and 0.
                state = null;
                state2 = null;
                sdPercent = null;
                return false;
            }
        }

    }
}
