namespace PrireRa.Models
{
    /// <summary>
    /// 充电状态
    /// </summary>
    public enum ChargeStateType
    {
        /// <summary>
        /// 不充电
        /// </summary>
        Nocharging = 0x00,

        /// <summary>
        /// 慢充
        /// </summary>
        SlowCharging = 0x01,

        /// <summary>
        ///  快充
        /// </summary>
        FastCharging = 0x02,

        /// <summary>
        /// 充满
        /// </summary>
        FullyCharged = 0x03,

        /// <summary>
        /// 充电中
        /// </summary>
        Charging = 0x100,

        /// <summary>
        /// 充电异常
        /// </summary>
        Error = 0x101
    }
}
