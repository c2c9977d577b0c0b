/*
 * Copter states in three numeric bands: -100 to -90, explicit small values from 3 to 24, and 100
 * upward. Members are not listed in value order, so any check by numeric range has to use the
 * values, not the listing.
 */
namespace PrireRa.Copters
{
    using System.Runtime.Versioning;



    public enum CopterState
    {
        /// <summary>
        /// Locked through Landing run consecutively from -100 to -90. Mission, further below,
        /// aliases AutoMode at -94.
        /// </summary>
        Locked = -100,
        Initialized = -99,
        TakingOff = -98,
        FloatMode = -97,
        HoverMode = -96,
        CommandMode = -95,
        AutoMode = -94,
        Circling = -93,
        Following = -92,
        Returning = -91,
        Landing = -90,
        /// <summary>
        /// Only 100 to 104 are here. States 105 to 113 are set one by one among the small explicit
        /// values below.
        /// </summary>
        Unknown = 100,
        GpsLocked = 101,
        ManuallyLocked = 102,
        ManuallyUnlocked = 103,
        EmergencyHover = 104,
        /// <summary>
        /// Explicit values from 3 to 24, assigned out of numeric order.
        /// </summary>
        TakeOff = 23,
        Loiter = 5,
        Guided = 4,
        Auto = 3,
        Circle = 7,
        Follow = 20,
        HorizontalRtl = 6,
        VerticalRtl = 105,
        Land = 9,
        AvatarManual = 21,
        AvatarGps = 22,
        LeanBack = 24,
        RotateClimb1 = 106,
        RotateClimb2 = 107,
        VerticalClimb = 108,
        HorizontalClimb = 109,
        Panorama = 110,
        AvatarGpsForce = 111,
        QHoverAvatar = 112,
        VtolFwHoverAvatar = 113,
        // names the desktop (015) uses
        Mission = AutoMode,
        /// <summary>
        /// Starts a block at 200 that counts up implicitly, so
        /// UnrecognizedStatus_PrepareForUpdating is 207.
        /// </summary>
        EH216_Control_GoToWayPoint = 200,
        EH216_Control_Tour_Start,
        EH216_Control_Accompany_LockHeadingAndPosition,
        EH216_Error_ESCError,
        EH216_Error_IMUFatalError,
        UnrecognizedStatus_BeingUpdatedNow,
        UnrecognizedStatus_Crushed,
        UnrecognizedStatus_PrepareForUpdating,
        // names 015's FlightControlViewModel2 uses
        SimFC,
        /// <summary>
        /// Counting continues after SimFC at 208, giving Rc_Ready 209, Fc_Ready 210 and
        /// InvalidWarningStatus 211. Inserting a member anywhere in this run shifts all later
        /// values.
        /// </summary>
        Rc_Ready,
        Fc_Ready,
        InvalidWarningStatus,
    }
}
