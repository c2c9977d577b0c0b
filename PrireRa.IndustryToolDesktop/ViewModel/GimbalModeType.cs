namespace PrireRa.IndustryToolDesktop.ViewModel
{
    /// <summary>
    /// Gimbal 控制模式键值（与 0x33 全部状态反馈中各位的次序相同）。
    /// </summary>
    public enum GimbalModeType : byte
    {
        RcChannelMode,
        RcLockMode,
        RcSmoothMode,
        RcControlMode,
        FollowMode
    }

    /// <summary>
    /// Gimbal 通道: 0 Roll, 1 Pitch, 2 Yaw。
    /// </summary>
    public enum GimbalChannelType : byte
    {
        Roll,
        Pitch,
        Yaw
    }
}
