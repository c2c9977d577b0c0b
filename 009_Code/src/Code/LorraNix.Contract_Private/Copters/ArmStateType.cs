namespace PrireRa.Copters
{
    /// <summary>
    /// 解锁状态
    /// </summary>
    public enum ArmStateType
    {
        DISARMED,
        ARM_NORMAL,
        ARM_ALTITUDE,
        Lock = DISARMED
    }

    /// <summary>
    /// 失控保护类型
    /// </summary>
    public enum FailSafeType
    {
        None,
        FS_NO_GPS
    }
}
