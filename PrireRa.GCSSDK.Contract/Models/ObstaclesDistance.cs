/*
 * Holds obstacle distances in eight directions around the vehicle, plus a sensor type byte and a
 * sensor health byte. Unlike the sensor models that route writes through Set, every member here is
 * a plain auto-property, so assigning a value only stores it and nothing else runs. The class has
 * no base type and no logic, and properties can be filled in any order. The distances are floats
 * and the two sensor fields are bytes limited to 0 to 255.
 */
using System.Runtime.CompilerServices;
using PrireRa.Helpers;

namespace PrireRa.Models
{
    /// <summary>
    /// 障碍物距离
    /// </summary>
    public class ObstaclesDistance
    {
        #region 属性

        /// <summary>
        /// 前方障碍物距离
        /// </summary>
        public float FrontDistance { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// 左前方障碍物距离m
        /// </summary>
        public float LeftFrontDistance { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// 右前方障碍物距离m
        /// </summary>
        public float RightFrontDistance { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// 左方障碍物距离m
        /// </summary>
        public float LeftDistance { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// 右方障碍物距离m
        /// </summary>
        public float RightDistance { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// 左后方障碍物距离m
        /// </summary>
        public float LeftBackDistance { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// 右后方障碍物距离m
        /// </summary>
        public float RightBackDistance { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// 后方障碍物距离m
        /// </summary>
        public float BackDistance { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// 传感器类型
        /// </summary>
        public byte SensorType { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// 传感器健康状态
        /// </summary>
        public byte SensorHealth { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        #endregion

        #region 构造函数

        /// <summary>
        /// The constructor sets nothing, so every distance starts at 0 and both sensor bytes start
        /// at 0 until a caller assigns them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ObstaclesDistance()
        {
        }

        #endregion
    }
}
