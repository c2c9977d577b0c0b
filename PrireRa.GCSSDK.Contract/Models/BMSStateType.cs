namespace PrireRa.Models
{
    /// <summary>
    /// Byte-backed with explicit codes, so each state is exactly one byte; renumbering breaks
    /// existing values.
    /// </summary>
    public enum BMSStateType:byte
    {
        /// <summary>
        /// 错误
        /// </summary>
        Error = 0x00,
        Sleep = 0x01,

        /// <summary>
        /// 待机
        /// </summary>
        Standby = 0x02,

        /// <summary>
        /// 充电中
        /// </summary>
        Charge = 0x03,

        /// <summary>
        /// 放电中
        /// </summary>
        Discharge = 0x04,

        /// <summary>
        /// 预充电
        /// </summary>
        PreCharge = 0x05,
    }
}
