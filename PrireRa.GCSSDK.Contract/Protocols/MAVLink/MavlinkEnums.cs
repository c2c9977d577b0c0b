namespace PrireRa.Protocols.MAVLink
{
    /// <summary>
    /// 用到的 MAVLink 消息Id
    /// </summary>
    public static class MSG
    {
        public const byte HEARTBEAT = 0;
        public const byte SYS_STATUS = 1;
        public const byte SYSTEM_TIME = 2;
        public const byte PARAM_REQUEST_READ = 20;
        public const byte PARAM_REQUEST_LIST = 21;
        public const byte PARAM_VALUE = 22;
        public const byte PARAM_SET = 23;
        public const byte GPS_RAW_INT = 24;
        public const byte RAW_IMU = 27;
        public const byte ATTITUDE = 30;
        public const byte GLOBAL_POSITION_INT = 33;
        public const byte MISSION_REQUEST = 40;
        public const byte MISSION_SET_CURRENT = 41;
        public const byte MISSION_CURRENT = 42;
        public const byte MISSION_REQUEST_LIST = 43;
        public const byte MISSION_COUNT = 44;
        public const byte MISSION_ITEM_REACHED = 46;
        public const byte MISSION_ACK = 47;
        public const byte MISSION_REQUEST_INT = 51;
        public const byte RC_CHANNELS = 65;
        public const byte REQUEST_DATA_STREAM = 66;
        public const byte RC_CHANNELS_OVERRIDE = 70;
        public const byte MISSION_ITEM_INT = 73;
        public const byte VFR_HUD = 74;
        public const byte COMMAND_LONG = 76;
        public const byte COMMAND_ACK = 77;
        public const byte COMMAND_CANCEL = 80;
        public const byte FILE_TRANSFER_PROTOCOL = 110;
        public const byte SCALED_IMU2 = 116;
        public const byte LOG_REQUEST_LIST = 117;
        public const byte LOG_ENTRY = 118;
        public const byte LOG_REQUEST_DATA = 119;
        public const byte LOG_DATA = 120;
        public const byte LOG_REQUEST_END = 122;
        public const byte AUTOPILOT_VERSION = 148;
        public const byte SENSOR_OFFSETS = 150;
        public const byte GPS_RTCM_DATA = 233;
        public const byte HOME_POSITION = 242;
        public const byte STATUSTEXT = 253;
        public const int STORAGE_INFORMATION = 261;
        public const int CAMERA_CAPTURE_STATUS = 262;
        public const int UAVCAN_NODE_INFO = 311;
        public const int CAN_FRAME = 386;
    }

    public enum MAV_CMD : ushort
    {
        NAV_WAYPOINT = 16,
        NAV_LOITER_UNLIM = 17,
        NAV_RETURN_TO_LAUNCH = 20,
        NAV_LAND = 21,
        NAV_TAKEOFF = 22,
        CONDITION_YAW = 115,
        DO_SET_MODE = 176,
        DO_JUMP = 177,
        DO_CHANGE_SPEED = 178,
        DO_SET_SERVO = 183,
        DO_LAND_START = 189,
        DO_PAUSE_CONTINUE = 193,
        DO_DIGICAM_CONTROL = 203,
        DO_MOUNT_CONTROL = 205,
        PREFLIGHT_CALIBRATION = 241,
        PREFLIGHT_REBOOT_SHUTDOWN = 246,
        MISSION_START = 300,
        COMPONENT_ARM_DISARM = 400,
        GET_HOME_POSITION = 410,
        START_RX_PAIR = 500,
        REQUEST_MESSAGE = 512,
        REQUEST_STORAGE_INFORMATION = 525,
        REQUEST_CAMERA_CAPTURE_STATUS = 527,
        SET_CAMERA_MODE = 530,
        VIDEO_START_CAPTURE = 2500,
        VIDEO_STOP_CAPTURE = 2501,
        AIRFRAME_CONFIGURATION = 2520,
        UAVCAN_GET_NODE_INFO = 5200,
        DO_START_MAG_CAL = 42424,
        DO_CANCEL_MAG_CAL = 42426,
        ACCELCAL_VEHICLE_POS = 42429,
        /// <summary>
        /// 厂家命令(MAVLink 用户命令区 MAV_CMD_USER_1): 自动充电
        /// </summary>
        MAV_CMD_DO_SET_VTX_CHARGE = 31010,
    }

    public enum MAV_RESULT : byte
    {
        ACCEPTED = 0,
        TEMPORARILY_REJECTED = 1,
        DENIED = 2,
        UNSUPPORTED = 3,
        FAILED = 4,
        IN_PROGRESS = 5,
        CANCELLED = 6,
    }

    public enum MAV_MISSION_RESULT : byte
    {
        MAV_MISSION_ACCEPTED = 0,
        MAV_MISSION_ERROR = 1,
    }

    public static class MAV_MODE_FLAG
    {
        public const byte CUSTOM_MODE_ENABLED = 1;
        public const byte SAFETY_ARMED = 128;
    }
}
