namespace PrireRa.Copters
{
    /// <summary>
    /// 油机点火与起飞状态
    /// </summary>
    public enum IgnitionStateType
    {
        /// <summary>
        /// 点火与起飞尚未开始
        /// </summary>
        NO_IGNITION_AND_LAUNCH = 0,

        /// <summary>
        /// 正在点火
        /// </summary>
        DOING_IGNITION = 1,

        /// <summary>
        /// 点火失败
        /// </summary>
        IGNITION_FAIL = 2,

        /// <summary>
        /// 点火成功
        /// </summary>
        IGNITION_SUCCESS = 3,

        /// <summary>
        /// 起飞中
        /// </summary>
        DOING_LAUNCH = 4,

        /// <summary>
        /// 起飞失败
        /// </summary>
        LAUNCH_FAIL = 5,

        /// <summary>
        /// 起飞成功
        /// </summary>
        LAUNCH_SUCCESS = 6,
        /// <summary>
        /// 点火开关打开中(015 起飞按钮转换器)
        /// </summary>
        IGNITION_STATE_BEING_OPEN = 7,
    }
}
