/*
 * Mission command codes held in a ushort. The low values use MAVLink command numbers, such as 16
 * for a waypoint and 22 for takeoff. Many members are aliases sharing another member's value, and
 * a custom block starts at 31010.
 */
namespace PrireRa.Copters
{
    using System.Runtime.Versioning;



    public enum FlightCommand : ushort
    {
        Waypoint = 16,
        LoiterTurns = 18,
        LoiterTime = 19,
        ReturnToLaunch = 20,
        Land = 21,
        TakeOff = 22,
        GoGroundTo = 26,
        CircleAngle = 29,
        SPLINE_WAYPOINT = 82,
        VTOL_TAKEOFF = 84,
        /// <summary>
        /// Implicit value 85, one after VTOL_TAKEOFF.
        /// </summary>
        VTOL_LAND,
        MAV_CMD_DO_TAKE_PICTURE = 94,
        MAV_CMD_CONDITION_YAW = 115,
        TakeOffAimingPoint = 174,
        /// <summary>
        /// Implicit value 175, one after TakeOffAimingPoint.
        /// </summary>
        LandAimingPoint,
        DO_JUMP = 177,
        /// <summary>
        /// Implicit value 179, one after DO_JUMP.
        /// </summary>
        DO_CHANGE_SPEED,
        DO_SET_SERVO = 183,
        MAV_CMD_DO_SET_HEAD = 186,
        DO_LAND_START = 189,
        MAV_CMD_DO_SET_CAM_TRIGG_DIST = 206,
        // 界面代码使用的别名
        Takeoff = TakeOff,
        /// <summary>
        /// From here on, aliases add names, not codes. ReturnToHome is 20, the same as
        /// ReturnToLaunch, so one switch statement cannot have case labels for both.
        /// </summary>
        ReturnToHome = ReturnToLaunch,
        GotoWayPoint = Waypoint,
        DoJump = DO_JUMP,
        DoChangeSpeed = DO_CHANGE_SPEED,
        DoGoToAssignedLand = DO_LAND_START,
        DJIXiaoZhi = MAV_CMD_DO_SET_HEAD,
        StopVideoAndTakePhotoNow = MAV_CMD_DO_TAKE_PICTURE,
        扇形飞行 = CircleAngle,
        VtLand = VTOL_LAND,
        // 航线模型（015 way-lines）使用的名称
        MAV_CMD_NAV_WAYPOINT = Waypoint,
        MC_CONDITION_YAW = MAV_CMD_CONDITION_YAW,
        SetCamTriggDist = MAV_CMD_DO_SET_CAM_TRIGG_DIST,
        SetYawOrCameraAngle = MAV_CMD_DO_SET_HEAD,
        /// <summary>
        /// Circle aliases LoiterTurns (18), not CircleAngle (29).
        /// </summary>
        Circle = LoiterTurns,
        /// <summary>
        /// New codes 201 and 203, not aliases.
        /// </summary>
        MC_DO_SET_ROI = 201,
        MAV_CMD_DO_DIGICAM_CONTROL = 203,
        // 自定义指令
        GotoUserDefinedSpecialPoint = 31010,
        /// <summary>
        /// Counts up from 31010, so MAV_CMD_COSTMER_SURVERYGRID is 31015.
        /// </summary>
        TurnCircleByPointWeb,
        ReturnFirstPoint,
        MAV_CMD_CUSTOM_DO_CONTROL_CAMERA,
        MAV_CMD_COSTMER_MOVETOPOINT,
        MAV_CMD_COSTMER_SURVERYGRID,
        // names 015's FlightControlViewModel2 uses
        Action,
        NAV_SCENE,
    }
}
