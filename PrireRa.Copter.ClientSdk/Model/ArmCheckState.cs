namespace PrireRa.Copter.ClientSdk.Model
{
    /// <summary>
    /// Arm检查状态
    /// </summary>
    public class ArmCheckState
    {
        /// <summary>
        /// 检查FsThrValue
        /// </summary>
        public bool CheckFsThrValue { get; set; }

        /// <summary>
        /// 检查AngleMax
        /// </summary>
        public bool CheckAngleMax { get; set; }

        /// <summary>
        /// AcroBalRollPitch
        /// </summary>
        public bool AcroBalRollPitch { get; set; }

        /// <summary>
        /// 检查RangeFinder
        /// </summary>
        public bool CheckRangeFinder { get; set; }

        /// <summary>
        /// 油门处于故障保护状态
        /// </summary>
        public bool ThrottleBelowFailsafe { get; set; }

        /// <summary>
        ///油门过高
        /// </summary>
        public bool ThrottleTooHigh { get; set; }

        /// <summary>
        ///等待NavChecks
        /// </summary>
        public bool WaitingForNavChecks { get; set; }

        /// <summary>
        ///EkfCheck错误
        /// </summary>
        public bool EkfCheckError { get; set; }

        /// <summary>
        ///需要3DFix
        /// </summary>
        public bool Need3DFix { get; set; }

        /// <summary>
        ///EkfCompassVariance
        /// </summary>
        public bool EkfCompassVariance { get; set; }

        /// <summary>
        /// 重复的辅助开关选项
        /// </summary>
        public bool DuplicateAuxSwitchOptions { get; set; }

        /// <summary>
        /// 过高的GpsHdop
        /// </summary>
        public bool HighGpsHdop { get; set; }

        /// <summary>
        /// 等待地形数据
        /// </summary>
        public bool WaitingForTerrainData { get; set; }

        /// <summary>
        /// 电池通讯错误
        /// </summary>
        public bool BatteryCommunicateError { get; set; }

        /// <summary>
        /// 电池保护使能
        /// </summary>
        public bool BatteryProtectEnable { get; set; }

        /// <summary>
        /// 电池BMS错误
        /// </summary>
        public bool BatteryBmsError { get; set; }

        /// <summary>
        /// EkfHome变化
        /// </summary>
        public bool EkfHomeVariance { get; set; }

        /// <summary>
        /// Gps位置改变
        /// </summary>
        public bool GpsChanging { get; set; }

        /// <summary>
        /// 文件传输中
        /// </summary>
        public bool FileTrans { get; set; }

        /// <summary>
        /// 备用电池充电中
        /// </summary>
        public bool StgCharging { get; set; }

        /// <summary>
        /// EkfVariance不稳定
        /// </summary>
        public bool EkfVarianceNotStable { get; set; }

        /// <summary>
        /// Compass缺失
        /// </summary>
        public bool CompassLack { get; set; }

        /// <summary>
        /// RtlAltAboveRangefinderMaxRange
        /// </summary>
        public bool RtlAltAboveRangefinderMaxRange { get; set; }

        /// <summary>
        /// Gps缺失
        /// </summary>
        public bool GpsLack { get; set; }

        /// <summary>
        ///电池电压或电量过低
        /// </summary>
        public bool CheckBattery { get; set; }

        /// <summary>
        /// 姿态不对
        /// </summary>
        public bool Leaning { get; set; }

        /// <summary>
        /// InterlockEstopConflict
        /// </summary>
        public bool InterlockEstopConflict { get; set; }

        /// <summary>
        /// 电机急停
        /// </summary>
        public bool MotorEmergencyStopped { get; set; }

        /// <summary>
        /// MotorInterlockEnabled
        /// </summary>
        public bool MotorInterlockEnabled { get; set; }

        /// <summary>
        /// 模式不可Arm
        /// </summary>
        public bool ModeNotArmable { get; set; }

        /// <summary>
        /// 检查围栏
        /// </summary>
        public bool CheckFence { get; set; }

        /// <summary>
        /// 遥控没有校正
        /// </summary>
        public bool RcNotCaliBrated { get; set; }

        /// <summary>
        /// Barometer不健康
        /// </summary>
        public bool BarometerNotHealthy { get; set; }

        /// <summary>
        /// 差别高度
        /// </summary>
        public bool AltitudeDisparity { get; set; }

        /// <summary>
        /// Compass需要重启校正
        /// </summary>
        public bool CompassCalibratedRequiresReboot { get; set; }

        /// <summary>
        /// Compass不健康
        /// </summary>
        public bool CompassNotHealthy { get; set; }

        /// <summary>
        /// 主板供电过低
        /// </summary>
        public bool CheckBoardVoltage { get; set; }

        /// <summary>
        /// Compass没有校正
        /// </summary>
        public bool CompassNotCalibrated { get; set; }

        /// <summary>
        /// 检查磁场
        /// </summary>
        public bool CheckMagField { get; set; }

        /// <summary>
        /// 不一致的Compass
        /// </summary>
        public bool InconsistentCompass { get; set; }

        /// <summary>
        /// Compass正在校正中
        /// </summary>
        public bool CompassCalibrationRunning { get; set; }

        /// <summary>
        /// Accel没有校正
        /// </summary>
        public bool AccelsNotCalibrated { get; set; }

        /// <summary>
        /// Accel不健康
        /// </summary>
        public bool AccelerometersNotHealthy { get; set; }

        /// <summary>
        /// Accel需要重启校正
        /// </summary>
        public bool AccelerometersCalibratedRequiresReboot { get; set; }

        /// <summary>
        /// 不一致的Accel
        /// </summary>
        public bool InconsistentAccelerometers { get; set; }

        /// <summary>
        /// Gyros不健康
        /// </summary>
        public bool GyrosNotHealthy { get; set; }

        /// <summary>
        /// 不一致的Gyros
        /// </summary>
        public bool InconsistentGyros { get; set; }

        /// <summary>
        /// Gyros正在校准中
        /// </summary>
        public bool GyrosStillSettling { get; set; }

        /// <summary>
        /// Compass偏转过高
        /// </summary>
        public bool CompassOffsetsTooHigh { get; set; }

        /// <summary>
        /// 过低的Gps
        /// </summary>
        public bool GpsBadSats { get; set; }
    }
}
