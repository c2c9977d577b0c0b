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
        VTOL_LAND,
        MAV_CMD_DO_TAKE_PICTURE = 94,
        MAV_CMD_CONDITION_YAW = 115,
        TakeOffAimingPoint = 174,
        LandAimingPoint,
        DO_JUMP = 177,
        DO_CHANGE_SPEED,
        DO_SET_SERVO = 183,
        MAV_CMD_DO_SET_HEAD = 186,
        DO_LAND_START = 189,
        MAV_CMD_DO_SET_CAM_TRIGG_DIST = 206,
        // 界面代码使用的别名
        Takeoff = TakeOff,
        ReturnToHome = ReturnToLaunch,
        GotoWayPoint = Waypoint,
        DoJump = DO_JUMP,
        DoChangeSpeed = DO_CHANGE_SPEED,
        DoGoToAssignedLand = DO_LAND_START,
        DJIXiaoZhi = MAV_CMD_DO_SET_HEAD,
        StopVideoAndTakePhotoNow = MAV_CMD_DO_TAKE_PICTURE,
        扇形飞行 = CircleAngle,
        VtLand = VTOL_LAND
    }
}
