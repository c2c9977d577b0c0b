/*
 * Gives each flight action kind a numeric code. Negative codes cover planning and the internal
 * steps, zero upward cover the step and parameter actions, and the names after None count up from
 * -1000.
 */
namespace PrireRa.CommercialServices.Models
{
    public enum FlightActionType
    {
        SurveyGrid = -100, // 航测规划

        InnerCircleAngle = -5, // 内部处理圆拍
        InnerGoTo = -4,
        Inner_SetCameraTime = -3,
        Inner_ReadGimbalVersion = -2,  // 读取Ronin-MX固件版本 
        Inner_SimulateTakeRotate = -1,

        // 单步Action（通过主界面提供的方法实现）
        TakeOff = 0, Land, GoTo, Turn, Circle, // Param1（经度）；Param2（纬度）；Param3（绝对高度）；Param4（旋转方向：左-右）
        TakePhoto, StartVideo, StopVideo,

        // 参数Action（直接使用APM既定指令）
        Return, Throw, Panorama, AdjustPwm, Wait,
        OpenLandGear, CloseLandGear, SGoTo, CircleAngle, SetHead, SetCamTriggDist,
        /// <summary>
        /// VtTakeOff is 19 and VtLand is 20, so DoChangeSpeed's explicit 21 leaves no gap.
        /// </summary>
        VtTakeOff, VtLand,
        // 参数Action（专家模式）
        DoChangeSpeed = 21,
        DoLandStart =22,
        DoJump=23,
        // 航线模型（015 way-lines）内部航点使用的类型
        MoveToPoint, SurveyGridPicture, PlaceHolder, PlaceHolder2, ControlPTZ, TakePicture,
        /// <summary>
        /// MoveToPoint follows DoJump as 24, so Loiter is 30 and JXBJ is 33.
        /// </summary>
        Loiter, CirclePhoto, SetYawOrCameraAngle, JXBJ,
        /// <summary>
        /// The names after None take -999, -998 and so on, ending with 吊装挂钩 at -979.
        /// </summary>
        None = -1000,
        // names 015's FlightControlViewModel2 uses
        GoToSpecialHeading,
        KeepingAltitude,
        ReachSpecialAltitude,
        VortexFly,
        circle,
        reverse_circle,
        turn,
        FACTIONTYPE_TAKEOFF_CAMERAPERP,
        // names 015's ActionTypeToIconCodeConverter uses
        指令飞行, 指令飞行_点, 指令飞行_速度, 指令飞行_返航, 指令飞行_定高, 指令飞行_定高点, 指令飞行_降落, 指令飞行_俯视, 指令飞行_优化,
        校准复位, 校准转动, 校准移动, 吊装挂钩,
    }
}
