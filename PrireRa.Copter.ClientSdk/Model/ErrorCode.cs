namespace PrireRa.Copter.ClientSdk.Model
{
    /// <summary>
    /// 错误码类
    /// Error code class
    /// </summary>
    public enum ErrorCode
    {
        /// <summary>
        /// 未知错误
        /// </summary>
        Unknow = -5001,

        /// <summary>
        /// 无错误
        /// </summary>
        NoError = 0,

        /// <summary>
        /// 身份未被授权
        /// </summary>
        UnauthorizedAccess = 5001,

        /// <summary>
        /// The copter not found.
        /// </summary>
        CopterNotFound = 5003,

        /// <summary>
        /// The copter has started the connection.
        /// </summary>
        CopterHeartbeatAlready = 5004,

        /// <summary>
        /// 操作超时
        /// </summary>
        OperationOverTime = 5005,

        /// <summary>
        /// 飞行器未连接
        /// </summary>
        CopterNotConnected = 5007,

        /// <summary>
        /// 不允许重启
        /// </summary>
        NotAllowedReboot = 5008,

        /// <summary>
        /// 飞行器没有航线
        /// </summary>
        MissionNotReadable = 5009,

        /// <summary>
        /// 读飞行器航线操作失败
        /// </summary>
        ReadMissionsOperationFailed = 5010,

        /// <summary>
        /// 清除飞行器航线操作失败
        /// </summary>
        ClearAllMissionsOperationFailed = 5011,

        /// <summary>
        /// 设置当前执行航点操作失败
        /// </summary>
        SetCurrentMissionOperationFailed = 5012,

        /// <summary>
        /// 飞行器状态无法读写航线
        /// </summary>
        UnableReadWriteMission = 5013,

        /// <summary>
        /// 写入新的飞行器航线操作失败 
        /// </summary>
        WriteMissionOperationFailed = 5014,

        /// <summary>
        /// 设置参数操作失败
        /// </summary>
        SetParameterOperationFailed = 5015,

        /// <summary>
        /// 设置返航点操作失败
        /// </summary>
        SetRallyPointOperationFailed = 5016,

        /// <summary>
        /// 调用盘旋模式操作失败
        /// </summary>
        CircleOperationFailed = 5017,

        /// <summary>
        /// 停止心跳操作失败
        /// </summary>
        StopHeartbeatOperationFailed = 5018,

        /// <summary>
        /// 解锁操作失败
        /// </summary>
        UnLockOperationFailed = 5019,

        /// <summary>
        /// 锁定操作失败
        /// </summary>
        LockOperationFailed = 5020,

        /// <summary>
        /// 获取参数列表操作失败
        /// </summary>
        GetParameterOperationFailed = 5021,

        /// <summary>
        /// 升级固件尚未投放
        /// </summary>
        NotDeliveryFirmware = 5022,

        /// <summary>
        /// 设置飞行器Id操作失败
        /// </summary>
        SetCopterIdOperationFailed = 5023,

        /// <summary>
        /// 起飞操作失败
        /// </summary>
        TakeoffOperationFailed = 5024,

        /// <summary>
        /// 降落操作失败
        /// </summary>
        LandOperationFailed = 5025,

        /// <summary>
        /// 设置模式操作失败
        /// </summary>
        SetModeOperationFailed = 5026,

        /// <summary>
        /// 请求数据流操作失败
        /// </summary>
        SetCopterDataStreamOperationFailed = 5027,

        /// <summary>
        /// 暂定飞行器心跳操作失败
        /// </summary>
        StopCopterHeartbeatOperationFailed = 5028,

        /// <summary>
        /// 开启飞行器心跳操作失败
        /// </summary>
        StartCopterHeartbeatOperationFailed = 5029,

        /// <summary>
        /// 悬停操作失败
        /// </summary>
        HoverOperationFailed = 5030,

        /// <summary>
        /// 缓慢转向悬停操作失败
        /// </summary>
        SlowlyHoverOperationFailed = 5031,

        /// <summary>
        /// 恢复飞行故障操作失败
        /// </summary>
        RecoverFromSlowlyHoverOperationFailed = 5032,

        /// <summary>
        /// 返航操作失败
        /// </summary>
        ReturnToLaunchOperationFailed = 5033,

        /// <summary>
        /// 重启操作失败
        /// </summary>
        RebootOperationFailed = 5034,

        /// <summary>
        /// 飞到点操作失败
        /// </summary>
        FlytoOperationFailed = 5035,

        /// <summary>
        /// 飞到点微控操作失败
        /// </summary>
        MicroControlByFlyToOperationFailed = 5036,

        /// <summary>
        /// 设置channel操作失败
        /// </summary>
        SetChannelOperationFailed = 5037,

        /// <summary>
        /// 设置速度操作失败
        /// </summary>
        SetSpeedOperationFailed = 5038,

        /// <summary>
        /// 获取装载设备列表失败
        /// </summary>
        GetLoadDeviceListFailed = 5039,

        /// <summary>
        /// 已经有相同或者更高级别控制者进行操作
        /// </summary>
        CurrentUserOperationHigherOrEqual = 5040,

        /// <summary>
        /// 微操算法只能在Loiter模式下生效，不能在其他模式下调用
        /// </summary>
        SlowlyMoveMicroControlOnlyWorkOnLoiterMode = 5041,

        /// <summary>
        /// 方向不在[0,360]
        /// </summary>
        DirectionNotInRange = 5042
    }
}
