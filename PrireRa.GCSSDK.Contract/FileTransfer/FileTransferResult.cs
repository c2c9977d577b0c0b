namespace PrireRa.FileTransfer
{
    public enum FileTransferResult
    {
        /// <summary>
        /// 传输成功
        /// </summary>
        Succeeded,

        /// <summary>
        /// 文件长度错误
        /// </summary>
        Failed_FileSize = 5,

        /// <summary>
        /// 写SD卡出现问题
        /// </summary>
        Failed_WriteSDCard,

        /// <summary>
        /// 未知错误
        /// </summary>
        Failed_UnkownError,

        /// <summary>
        /// 超时
        /// </summary>
        Timeout,

        /// <summary>
        /// 取消
        /// </summary>
        Canceled,

        /// <summary>
        /// 飞行中不支持
        /// </summary>
        NotSupportWhileFlying,

        /// <summary>
        /// 传输提前关闭
        /// </summary>
        ClosedInAdvance,
    }
}
