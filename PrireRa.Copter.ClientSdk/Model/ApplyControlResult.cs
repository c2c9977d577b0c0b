namespace PrireRa.Copter.ClientSdk.Model
{
    /// <summary>
    /// 申请被控状态的结果
    /// </summary>
    public enum ApplyControlResult
    {
        /// <summary>
        /// 飞机拒绝被控制
        /// </summary>
        Refused,

        /// <summary>
        /// 飞机接受被控制
        /// </summary>
        Accepted
    }
}
