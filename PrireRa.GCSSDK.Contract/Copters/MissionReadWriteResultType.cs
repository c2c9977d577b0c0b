namespace PrireRa.Copters
{
    /// <summary>
    /// Members have no explicit values, so reordering them changes their underlying integers.
    /// </summary>
    public enum MissionReadWriteResultType
    {
        /// <summary>
        /// 成功
        /// </summary>
        Succeeded,

        /// <summary>
        /// 失败
        /// </summary>
        Failed,

        /// <summary>
        /// 超时
        /// </summary>
        Timeout,

        /// <summary>
        /// 取消
        /// </summary>
        Canceled,
    }
}
