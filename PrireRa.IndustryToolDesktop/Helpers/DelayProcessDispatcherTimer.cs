/*
 * A DispatcherTimer that, when stopped with a delay, runs a second inner timer and raises
 * DelayTickedAfterStopped on each inner tick, up to DelayTryTimes times. Stop(true) restarts the
 * inner timer at DelayInterval and reloads the remaining count. Start halts the inner timer first,
 * so delayed events stop once normal ticking resumes.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Threading;

namespace PrireRa.IndustryToolDesktop.Helpers
{
    /// <summary>
    /// 延时停止的DispatcherTimer
    /// </summary>
    public class DelayProcessDispatcherTimer : DispatcherTimer
    {
        #region 成员字段声明区

        private readonly DispatcherTimer _innerTimerDelay;
        /// <summary>
        /// Remaining delayed events. Each inner tick counts it down, and Stop(true) reloads it from
        /// DelayTryTimes.
        /// </summary>
        private uint _tryTimes;
        #endregion

        #region 静态事件声明区

        /// <summary>
        /// 已经调用Stop方法后，在延长时间区间内仍然会触发Tick事件，使用该事件进行监听
        /// </summary>
        public event EventHandler DelayTickedAfterStopped;
        #endregion

        #region 静态属性声明区

        public uint DelayTryTimes { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        public TimeSpan DelayInterval { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        #endregion

        #region 构造方法声明区

        public DelayProcessDispatcherTimer() {
            DelayTryTimes = 3;
            // Defaults give three delayed events, 200 seconds apart.
            DelayInterval = TimeSpan.FromSeconds(200);
            this._innerTimerDelay = new DispatcherTimer();
            this._innerTimerDelay.Tick += DelayProcessDispatcherTimer_Tick;
        }
        #endregion

        #region 成员方法声明区
        /// <summary>
        /// This only detaches the handler and does not stop the inner timer. An inner timer that is
        /// still running keeps ticking but raises no more events.
        /// </summary>
        public void Dispose() {
            this._innerTimerDelay.Tick -= DelayProcessDispatcherTimer_Tick;
        }
        /// <summary>
        /// Declared with new, so it hides DispatcherTimer.Start. A call made through a
        /// DispatcherTimer-typed reference skips the inner-timer stop.
        /// </summary>
        public new void Start() {
            _innerTimerDelay.Stop();
            base.Start();
        }
        /// <summary>
        /// Without isDelay this is a plain stop. With it, a repeated Stop(true) restarts the inner
        /// interval from zero and refills the count.
        /// </summary>
        public void Stop(bool isDelay = false) {
            base.Stop();
            if (isDelay) {
                if (this._innerTimerDelay.IsEnabled) {
                    this._innerTimerDelay.Stop();
                }
                this._innerTimerDelay.Interval = DelayInterval;
                this._innerTimerDelay.Start();

                this._tryTimes = DelayTryTimes;//覆盖该次设置的延时
            }
        }
        #endregion

        #region 事件处理器声明区

        /// <summary>
        /// With DelayTryTimes = 3 and the default interval, the event fires about 200, 400 and 600
        /// s after Stop(true), and the fourth tick stops the inner timer.
        /// </summary>
        private void DelayProcessDispatcherTimer_Tick(object sender, EventArgs e) {
            if (this._tryTimes > 0) {
                DelayTickedAfterStopped?.Invoke(this, e);
                this._tryTimes--;
            } else {
                this._innerTimerDelay.Stop();
            }
        }

        #endregion
    }
}
