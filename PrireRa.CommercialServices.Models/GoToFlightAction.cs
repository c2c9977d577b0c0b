/*
 * Waypoint command carrying a target altitude, four numeric parameters, optional gimbal yaw and
 * camera angle settings, and four extended parameters. Every property keeps the value it is given.
 * The constructor marks the instance as GoTo so that FlightPlan rebuilds it as this class.
 * SGoToFlightAction reuses all of these fields.
 */
using System;

namespace PrireRa.CommercialServices.Models
{
    /// <summary>
    ///  航线动作类型
    /// </summary>
    public class GoToFlightAction : FlightActionBase
    {
        private float _Altitude;

        /// <summary>
        /// 高度(单位：米)0～400
        /// </summary>
        public float Altitude
        {
            get { return _Altitude; }
            set { _Altitude = value; }
        }

        private float _Param1;

        /// <summary>
        /// 飞行速度(单位：m/s), 1 ~ 15
        /// </summary>
        public float Param1
        {
            get { return _Param1; }
            set { _Param1 = value; }
        }

        private float _Param2;

        /// <summary>
        /// 飞行模式： 0:自动模式(自动控制速度进行运动), 1：匀速正常运行(按照指定速度进行运动，正常运行指飞行器行进方向机头指向不变)
        /// </summary>
        public float Param2
        {
            get { return _Param2; }
            set { _Param2 = value; }
        }

        private float _Param3;

        /// <summary>
        /// 飞行结束类型：0：悬停， 1：飞往下一点， xml: use for  hover time,unit s,0~600s
        /// </summary>
        public float Param3
        {
            get { return _Param3; }
            set { _Param3 = value; }
        }

        private float _Param4;

        /// <summary>
        /// 只要等0即可
        /// </summary>
        public float Param4
        {
            get { return _Param4; }
            set { _Param4 = value; }
        }

        private bool _IsSetYaw;
        /// <summary>
        /// 是否设置云台偏航角
        /// </summary>
        public bool IsSetYaw
        {
            get { return _IsSetYaw; }
            set { _IsSetYaw = value; }
        }


        /// <summary>
        /// Being a ushort, the yaw holds only whole values from 0 to 65535, never a negative angle.
        /// </summary>
        private ushort _Yaw;
        /// <summary>
        /// 云台偏航角
        /// </summary>
        public ushort Yaw
        {
            get { return _Yaw; }
            set { _Yaw = value; }
        }

        private bool _IsSetCameraAngle;
        /// <summary>
        /// 是否设置摄像机角度
        /// </summary>
        public bool IsSetCameraAngle
        {
            get { return _IsSetCameraAngle; }
            set { _IsSetCameraAngle = value; }
        }


        /// <summary>
        /// Unlike Yaw this is an int, so negative camera angles can be stored.
        /// </summary>
        private int _CameraAngle;
        /// <summary>
        /// 摄像机角度
        /// </summary>
        public int CameraAngle
        {
            get { return _CameraAngle; }
            set { _CameraAngle = value; }
        }

        /// <summary>
        /// The four extended parameters are independent floats. Each stays 0 when its property is
        /// absent from the stored JSON.
        /// </summary>
        private float _SetHeadMissionParam1;

        /// <summary>
        /// 扩展参数1
        /// </summary>
        public float SetHeadMissionParam1
        {
            get { return _SetHeadMissionParam1; }
            set { _SetHeadMissionParam1 = value; }
        }

        private float _SetHeadMissionParam2;

        /// <summary>
        /// 扩展参数2
        /// </summary>
        public float SetHeadMissionParam2
        {
            get { return _SetHeadMissionParam2; }
            set { _SetHeadMissionParam2 = value; }
        }

        private float _SetHeadMissionParam3;

        /// <summary>
        /// 扩展参数3
        /// </summary>
        public float SetHeadMissionParam3
        {
            get { return _SetHeadMissionParam3; }
            set { _SetHeadMissionParam3 = value; }
        }

        private float _SetHeadMissionParam4;

        /// <summary>
        /// 扩展参数4
        /// </summary>
        public float SetHeadMissionParam4
        {
            get { return _SetHeadMissionParam4; }
            set { _SetHeadMissionParam4 = value; }
        }

        /// <summary>
        /// Sets GoTo here. SGoToFlightAction's constructor runs after this one and replaces the
        /// value with SGoTo.
        /// </summary>
        public GoToFlightAction()
        {
            Type = FlightActionType.GoTo;
        }
    }
}
