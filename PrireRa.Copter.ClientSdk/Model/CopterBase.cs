namespace PrireRa.Copter.ClientSdk.Model
{
    /// <summary>
    /// The mode reason.
    /// </summary>
    public enum ModeReasonType : short
    {
        /// <summary>
        /// The unknown.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// The tx command.
        /// </summary>
        TxCommand = 1,

        /// <summary>
        /// The gcs command.
        /// </summary>
        GcsCommand = 2,

        /// <summary>
        /// The radio fail safe.
        /// </summary>
        RadioFailSafe = 3,

        /// <summary>
        /// The battery fail safe.
        /// </summary>
        BatteryFailSafe = 4,

        /// <summary>
        /// The gcs fail safe.
        /// </summary>
        GcsFailSafe = 5,

        /// <summary>
        /// The ekf fail safe.
        /// </summary>
        EkfFailSafe = 6,

        /// <summary>
        /// The gps glitch.
        /// </summary>
        GpsGlitch = 7,

        /// <summary>
        /// The mission end.
        /// </summary>
        MissionEnd = 8,

        /// <summary>
        /// The throttle land escape.
        /// </summary>
        ThrottleLandEscape = 9,

        /// <summary>
        /// The fence breach.
        /// </summary>
        FenceBreach = 10,

        /// <summary>
        /// The terrain fail safe.
        /// </summary>
        TerrainFailSafe = 11,

        /// <summary>
        /// The break timeout.
        /// </summary>
        BreakTimeout = 12,

        /// <summary>
        /// The geo fence breach.
        /// </summary>
        GeoFenceBreach = 13,


        /// <summary>
        /// The bms.
        /// </summary>
        Bms = 14,

        /// <summary>
        /// The automatic return to launch.
        /// </summary>
        AutomaticRtl = 15,

        /// <summary>
        /// The automatic land.
        /// </summary>
        AutomaticLand = 16,

        /// <summary>
        /// The Guided.
        /// </summary>
        GuidedCommand = 17,

        /// <summary>
        /// The can not take off.
        /// </summary>
        CannotTakeOff = 18,

        /// <summary>
        /// The VIS nav.
        /// </summary>
        VisNavCommand = 19,
    }

    /// <summary>
    /// The operation level.
    /// </summary>
    public enum OperationLevel
    {
        /// <summary>
        /// The hardware control.
        /// </summary>
        HardwareControl = 0x00,

        /// <summary>
        /// The supervisor.
        /// </summary>
        Supervisor = 0x01,

        /// <summary>
        /// Under control of this ground station.
        /// </summary>
        In = 0x02,

        /// <summary>
        /// The idle.
        /// </summary>
        Idle = 0xFFFE,

        /// <summary>
        /// The monitor.
        /// </summary>
        Monitor = 0xFFFF,
    }
}
