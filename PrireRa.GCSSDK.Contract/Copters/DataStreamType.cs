/*
 * Byte stream identifiers 1, 24 and 35. These are the MAVLink message IDs of SYS_STATUS,
 * GPS_RAW_INT and RC_CHANNELS_RAW.
 */
namespace PrireRa.Copters
{
    using System.Runtime.Versioning;



    public enum DataStreamType : byte
    {
        SYS_STATUS = 1,
        GPS_RAW_INT = 24,
        RC_CHANNELS_RAW = 35
    }
}
