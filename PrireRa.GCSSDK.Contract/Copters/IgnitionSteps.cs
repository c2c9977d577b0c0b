namespace PrireRa.Copters
{
    /// <summary>
    /// 油机阶段动作命令
    /// </summary>
    public enum IgnitionSteps
    {
        /// <summary>
        /// 放弃点火
        /// </summary>
        AllStop = 0,

        /// <summary>
        /// 自动点火
        /// </summary>
        AutoFire = 1,

        /// <summary>
        /// 自动起飞
        /// </summary>
        AutoLaunch = 2,

        /// <summary>
        /// 不启动油泵点火
        /// </summary>
        AutoFireWithoutOilAbsorption = 3,

        /// <summary>
        /// 强制点火
        /// </summary>
        ForceAutoFire = 4,

        /// <summary>
        /// 半自动模式开启油门
        /// </summary>
        SemiAutoOpenThrottle = 5,

        /// <summary>
        /// 半自动模式关闭油门
        /// </summary>
        SemiAutoCloseThrottle = 6,

        /// <summary>
        /// 半自动模式启动电火花点火
        /// </summary>
        SemiAutoStartFire = 7,

        /// <summary>
        /// 半自动模式停止电火花点火
        /// </summary>
        SemiAutoStopFire = 8,
    }
}
