namespace PrireRa.Copter.ClientSdk.Model
{
    /// <summary>
    /// Arm状态
    /// </summary>
    public enum ArmStateType
    {
        /// <summary>
        /// 上锁（Disarm）
        /// </summary>
        Disarm,

        /// <summary>
        /// 解锁（Armed）
        /// </summary>
        Armed,

        /// <summary>
        /// 解锁中（Arming）
        /// </summary>
        Arming
    }
}
