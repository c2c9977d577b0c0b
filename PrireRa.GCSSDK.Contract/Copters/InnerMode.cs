/*
 * Lists fine-grained flight sub-modes as explicit integers grouped by range. Negative values are
 * Unsupported and None. Auto uses 0–11, RTL uses 100–107 and Guided uses 200–205. Further named
 * modes use the 300s and 400s, and VTOL uses 1084–1085.
 */
namespace PrireRa.Copters
{
    public enum InnerMode
    {
        /// <summary>
        /// 保留值
        /// </summary>
        Unsupported = -1,
        None = -2,

        /// <summary>
        /// 自动
        /// </summary>
        Auto_TakeOff = 0,
        Auto_WP = 1,
        Auto_Land = 2,
        Auto_RTL = 3,
        Auto_CircleMoveToEdge = 4,
        Auto_Circle = 5,
        Auto_Spline = 6,
        Auto_NavGuided = 7,
        Auto_Loirter = 8,
        Auto_Stop=9,
        Auto_RTL_Stop=10,
        VTOL_TAKEOFF = 1084,
        VTOL_LAND = 1085,


        /// <summary>
        /// RTL模式
        /// </summary>
        RTL_InitialClimb = 100,
        RTL_ReturnHome = 101, 
        RTL_LoiterAtHome = 102, 
        RTL_FinalDescent = 103,
        RTL_Land = 104,
        RTL_Stop = 105,
        RTL_Forward = 106,
        RTL_Backward = 107,  
        /// <summary>
        /// Although it sits among the RTL members, its value of 11 places it in the Auto range,
        /// right after Auto_RTL_Stop (10).
        /// </summary>
        Auto_Spline_Stop = 11,

        /// <summary>
        /// 内部模式
        /// </summary>
        Guided_TakeOff = 200,
        Guided_WP = 201, 
        Guided_Velocity = 202,
        Guided_PosVel = 203, 
        Guided_Angle = 204, 
        Guided_Stop = 205,
        // inner modes the desktop's converters (015) name
        LoactionInterrupt = 400, Net, Safe, ApExecutingGrid, ApExecutingMulti,
        // EH 飞控的内部模式名（航点动作使用）
        PREPARETOUSING = 300,
        /// <summary>
        /// This has no explicit value, so it takes 301, one past PREPARETOUSING; in the same way,
        /// Net through ApExecutingMulti take 401–404.
        /// </summary>
        GotoPointOnMission,
    }
}
