/*
 * Base class for waypoint mission actions. It stores altitude in metres, latitude, longitude and a
 * waypoint sequence number as properties that update through the base Set helper, and it owns a
 * ManualResetEventSlim for subclasses. Its DoWork only clears that signal and reports success.
 * That is the whole of execution for subclasses that do not override it, such as VtTakeOffAction.
 */
using System.Threading.Tasks;
using PrireRa.Copters;
using System.Threading;
using PrireRa.IndustryToolDesktop.Models;

namespace PrireRa.IndustryToolDesktop.Actions
{
    /// <summary>
    /// 航点任务动作的基类
    /// </summary>
    public abstract class WaypointActionBase : MissionActionBase
    {
        private float _Altitude;
        private double _Latitude;
        private double _Longitude;
        /// <summary>
        /// Sequence is a ushort, so waypoint indexes range from 0 to 65535.
        /// </summary>
        private ushort _Sequence;

        /// <summary>
        /// 高度（单位为米）
        /// </summary>
        public float Altitude
        {
            get
            {
                return _Altitude;
            }
            set
            {
                Set(() => Altitude, ref _Altitude, value);
            }
        }

        /// <summary>
        /// 纬度
        /// </summary>
        public double Latitude
        {
            get
            {
                return _Latitude;
            }
            set
            {
                Set(() => Latitude, ref _Latitude, value);
            }
        }

        /// <summary>
        /// 经度
        /// </summary>
        public double Longitude
        {
            get
            {
                return _Longitude;
            }
            set
            {
                Set(() => Longitude, ref _Longitude, value);
            }
        }

        /// <summary>
        /// 航点序号（及航点索引序号）
        /// </summary>
        public ushort Sequence
        {
            get
            {
                return _Sequence;
            }
            set
            {
                Set(() => Sequence, ref _Sequence, value);
            }
        }

        /// <summary>
        /// Created unsignaled in the constructor and shared with subclasses; each action object has
        /// its own instance.
        /// </summary>
        protected readonly ManualResetEventSlim _signal;

        /// <summary>
        /// 创建航点任务动作实例
        /// </summary>
        public WaypointActionBase()
        {
            _signal = new ManualResetEventSlim(false);
        }


        /// <summary>
        /// 执行航点动作公用的逻辑
        /// </summary>
        /// <returns></returns>
        public async override Task<WorkResult> DoWork(ICopter copter, IMissionAction nextMissionOrAction,
            CancellationTokenSource cancelToken)
        {
            // Resetting at the start of each run clears any signal set during an earlier run
            // before work begins.
            _signal.Reset();
            return WorkResult.Succeed;
        }
    }
}
