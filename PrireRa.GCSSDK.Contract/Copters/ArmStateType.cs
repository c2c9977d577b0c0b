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
        ReadyToUnlock, // VoiceHelper (015) speaks these three
        Lock = DISARMED,
        Locked = DISARMED,
        Unlocked = ARM_NORMAL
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
