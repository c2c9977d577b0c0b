namespace PrireRa.Copter.ClientSdk.Model
{
    /// <summary>
    /// 飞机状态
    /// </summary>
    public class Status
    {
        /// <summary>
        /// 是否是模拟起飞后重启
        /// </summary>
        public bool IsSimulateReboot { get; set; }
        /// <summary>
        /// Arm检查状态
        /// </summary>
        public ArmCheckState ArmCheckState { set; get; }

        /// <summary>
        /// 是否开机
        /// </summary>
        public bool IsPowerOn { get; set; }

        /// <summary>
        /// 状态提示内容的严重程度（参照Mavlink协议）
        /// </summary>
        public byte StatusTextSeverity { set; get; }

        /// <summary>
        /// 状态提示内容
        /// </summary>
        public string StatusText { set; get; }

        /// <summary>
        /// 速度
        /// </summary>
        public Speed Speed { get; set; }

        /// <summary>
        /// 是否常亮（方便使用者在不方便识别飞机方向的情况下飞行）
        /// </summary>
        public bool GreenLightAlwaysBright { get; set; }

        /// <summary>
        /// 油门（0~1000表示0%~100%)
        /// </summary>
        public float Throttle { get; set; }

        /// <summary>
        /// 是否被控制了通道（此通道被地面站控制），通道三图标显示
        /// </summary>
        public bool IsCoveredChannelByGcs { get; set; }

        /// <summary>
        /// 任务上传状态（plan任务）
        /// </summary>
        public bool MissionOk { set; get; }

        /// <summary>
        /// 模式转换的原因
        /// </summary>
        public ModeReasonType ModeChangeReason { get; set; }

        /// <summary>
        /// 是否已经由RTL切换到Loiter
        /// </summary>
        public bool HasSwitchedToGpsMode { get; set; }

        /// <summary>
        /// 是否是电量过低返航降落
        /// </summary>
        public bool LowBatteryLand { get; set; }

        /// <summary>
        /// 是否已经返航完成
        /// </summary>
        public bool ReturnFinished { get; set; }

        /// <summary>
        /// 是否UnLock（用来表示HexH350飞机的连接状态）
        /// </summary>
        public bool IsUnlocked { get; set; }

        /// <summary>
        /// 是否正在起飞（状态）
        /// </summary>
        public bool IsTakingOff { get; set; }

        /// <summary>
        /// 是否可以起飞（状态）
        /// </summary>
        public bool CanTakeOff { get; set; }

        /// <summary>
        /// 是否是垂直返航
        /// </summary>
        public bool IsVerticalRtl { get; set; }

        /// <summary>
        /// 航点小模式（当Mode为7，Guided（制导模式）或Plan任务相关模式时有效（具体是什么模式需要结合任务状态来考虑））
        /// </summary>
        public int AutoChildMode { get; set; }

        /// <summary>
        /// 飞机模式
        /// </summary>
        public int Mode { get; set; }

        /// <summary>
        /// 是否进入故障保护
        /// </summary>
        public bool FailSafe { get; set; }

        /// <summary>
        /// Arm状态
        /// </summary>
        public ArmStateType ArmState { get; set; }

        /// <summary>
        /// 是否是电量低的情况下返航
        /// </summary>
        public bool LowBatteryReturn { get; set; }

        /// <summary>
        /// 是否固定翼制导模式下（loiter）的手动控制状态
        /// </summary>
        public bool IsFixWingGuided { get; set; }
    }
}
