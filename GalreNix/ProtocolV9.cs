/*
 * Declares enums of command codes, main command bytes and lens control codes for a device
 * protocol.
 */
namespace GalreNix
{
    enum SUB_COMMAND
    {
        GET_DEVICE_INFO = 0x01,
        GET_DEVICE_NET_ADDR = 0x02,
        GET_DEVICE_TIME = 0x09,
        SET_DEVICE_TIME = 0X89,
        CONTROL = 0x31,
        GET_DEVICE_STATUS = 0x55,
        GET_SD_INFO = 0x59,
        REALPLAY_CONTROL = 0x70,
        AERIAL_PHOTO = 0x81,
        /// <summary>
        /// This member has the same value, 0x31, as CONTROL, so a value of 0x31 converted to this
        /// enum cannot tell the two apart.
        /// </summary>
        PTZ_CONTROL = 0x31
    }

    /// <summary>
    /// Uses a byte base type, so each main command fits in a single byte.
    /// </summary>
    enum MAIN_COMMAND : byte
    {
        COMMAND11 = 0x11,
        COMMAND22 = 0x22,
        COMMAND33 = 0x33,
        COMMANDCC = 0xCC,
    };


    enum PTZ_CONTROL_COMM
    {
        ZOOM_IN = 11,
        ZOOM_OUT = 12,
        FOCUS_NEAR = 13,
        FOCUS_FAR = 14,
        IRIS_OPEN = 15,
        IRIS_CLOSE = 16,
    };
}
