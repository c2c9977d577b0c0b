/*
 * Runs a camera step of a mission on copters that have a ball camera. It polls camera status until
 * a subclass reports the camera ready, lets the subclass send its command, then waits on two
 * events that the status handler sets. The handler signals receipt when CameraLength is zero, and
 * it records the subclass's success check in a flag that DoWork reads after the second wait. The
 * status events are subscribed only while the retry loop runs. The yaw adjustment toward the next
 * waypoint runs whatever the outcome.
 */
using System.Threading;
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Helpers;
using System;
using System.Threading.Tasks;

namespace PrireRa.IndustryToolDesktop.Actions
{
    public abstract class CameraReadyActionBase : MissionActionBase, INoFlightRoutDrawingAction
    {
        /// <summary>
        /// Rolling sequence number handed out by GetSeq; it starts at 0, so the first command
        /// carries 1.
        /// </summary>
        private byte _seq = 0;
        /// <summary>
        /// Set by the status handler when CameraLength is zero. It is reset before each send so
        /// that a stale set does not count as receipt.
        /// </summary>
        protected ManualResetEvent signalForCameraGotCommand = new ManualResetEvent(false);
        /// <summary>
        /// Set on every camera status change after isCommandSucceed has been written, so DoWork
        /// reads a fresh result once this fires.
        /// </summary>
        protected ManualResetEvent signalForDoCommand = new ManualResetEvent(false);
        protected bool isCommandSucceed = false;
        protected CancellationTokenSource _cancelToken = null;

        /// <summary>
        /// 检查摄像机是否准备就绪
        /// </summary>
        /// <param name="copter"></param>
        /// <returns></returns>
        protected abstract ReadyResult CheckIfCameraReady(ICopter copter);

        /// <summary>
        /// 摄像机准备就绪后去做的事情
        /// </summary>
        /// <returns></returns>
        protected abstract Task DoAfterCameraReady(ICopter copter);

        /// <summary>
        /// 根据子类不同而不同的检查命令是否执行完成的方法
        /// </summary>
        /// <param name="copter"></param>
        /// <returns></returns>
        protected abstract bool CheckIfDoSuccessfully(ICopter copter);

        public override async Task<WorkResult> DoWork(ICopter copter, IMissionAction nextMissionOrAction, CancellationTokenSource cancelToken)
        {
            //重置相关信号量
            signalForCameraGotCommand.Reset();
            signalForDoCommand.Reset();

            //动作的任务令牌
            _cancelToken = cancelToken;

            // Stays Failed unless the subclass confirms success, so no camera, cancellation and
            // exhausted retries all return Failed.
            var result = WorkResult.Failed;

            if (copter.HasBallCamera)
            {
                //事件订阅
                copter.CameraStatusChanged += Copter_CameraStatusChanged;
                copter.CameraDownStreamReceived += Copter_CameraDownStreamReceived;

                await Task.Run(async () =>
                {
                    ReadyResult readyResult;
                    // Up to five readiness polls, each waiting one second before asking the
                    // subclass whether the camera is ready.
                    var i = 5;
                    while (i > 0)
                    {
                        //发送摄像头指令
                        await copter.DoCameraAsync(GetSeq(), CameraCommand.GetCameraStatus, 1, 2);
                        await Task.Delay(1000);
                        LogHelper.MainLog.Debug("设置镜头模式为地图模式完成");

                        readyResult = CheckIfCameraReady(copter);
                        if (readyResult == ReadyResult.Ready)
                        {
                            LogHelper.MainLog.Debug("确认默认地图模式正常");

                            var index = 0;
                            // Up to six command attempts with a ten-second wait each. WaitAny
                            // returns 0 for receipt, 1 for the cancellation handle, and
                            // WaitTimeout otherwise.
                            var j = 6;
                            while (j > 0)
                            {
                                // Cleared before each send so that a signal from an earlier
                                // attempt or status poll cannot satisfy this wait.
                                signalForCameraGotCommand.Reset();
                                signalForDoCommand.Reset();
                                isCommandSucceed = false;
                                await DoAfterCameraReady(copter);
                                LogHelper.MainLog.Debug("镜头指令发送完毕");
                                index = WaitHandle.WaitAny(new[] {signalForCameraGotCommand, cancelToken.Token.WaitHandle}, TimeSpan.FromSeconds(10.0));

                                if (index == WaitHandle.WaitTimeout)
                                {
                                    if (--j > 0)
                                        continue;
                                    else
                                        break;
                                }

                                if (index == 1)
                                {
                                    LogHelper.MainLog.Debug("取消操作");
                                    break;
                                }

                                break;
                            }

                            // If all six attempts time out, index is WaitTimeout and execution
                            // still goes on to the second wait below.
                            if (index == 1)
                                break;

                            // Returns on the next status change after the send. A timeout here
                            // falls through to the outer counter and triggers another readiness
                            // poll.
                            index = WaitHandle.WaitAny(new[] {signalForDoCommand, cancelToken.Token.WaitHandle}, TimeSpan.FromSeconds(10.0));

                            if (index == 0)
                            {
                                // The status handler wrote isCommandSucceed just before it set
                                // signalForDoCommand.
                                if (isCommandSucceed)
                                {
                                    await copter.DoCameraAsync(GetSeq(), CameraCommand.GetCameraStatus, 1, 2);
                                    LogHelper.MainLog.Debug("再次设置镜头模式为地图模式完成");
                                    result = WorkResult.Succeed;
                                }

                                break;
                            }

                            if (index == 1)
                            {
                                LogHelper.MainLog.Debug("取消操作");
                                break;
                            }
                        }
                        else if (readyResult == ReadyResult.NotReady)
                            LogHelper.MainLog.Debug("确认默认地图模式不正常，摄像机未就绪");
                        else
                        {
                            // Any ReadyResult other than Ready or NotReady is treated as a
                            // cancellation and ends polling.
                            LogHelper.MainLog.Debug("操作已被主动取消");
                            break;
                        }

                        if (--i > 0)
                            continue;
                        else
                            break;
                    }
                }, cancelToken.Token);

                //取消订阅
                copter.CameraStatusChanged -= Copter_CameraStatusChanged;
                copter.CameraDownStreamReceived -= Copter_CameraDownStreamReceived;
            }
            else
                result = WorkResult.Failed;

            // Runs after the camera work whether it succeeded, failed or was skipped.
            await MakeYawPointToNextWaypointIfNecessary(copter, nextMissionOrAction);

            return result;
        }

        /// <summary>
        /// Wraps after 255, so values run 1, 2 … 255, 0, 1 and so on. For example, at 254 it
        /// returns 255, and at 255 the test 256 &gt; 255 resets the value to 0.
        /// </summary>
        protected byte GetSeq()
        {
            if (_seq + 1 > 255)
                _seq = 0;
            else
                _seq++;

            return _seq;
        }

        /// <summary>
        /// 摄像机状态改变事件回调
        /// </summary>
        protected void Copter_CameraStatusChanged(object sender, EventArgs e)
        {
            // The sender is cast without a null check, so the event must come from an ICopter.
            var copter = sender as ICopter;
            if (copter.CameraLength == 0)
            {
                LogHelper.MainLog.Debug("已收到镜头指令");
                signalForCameraGotCommand.Set();
            }

            // Evaluated on every status change, not only when CameraLength is zero, so
            // signalForDoCommand can fire on the same event that sets signalForCameraGotCommand.
            isCommandSucceed = CheckIfDoSuccessfully(copter);

            LogHelper.MainLog.Debug("当前抛幅命令执行结果为：" + isCommandSucceed);
            //抛幅指令一致性对比  调用相应方法比较即可
            signalForDoCommand.Set();
        }

        /// <summary>
        /// 摄像机下行数据改变
        /// </summary>
        protected void Copter_CameraDownStreamReceived(object sender, EventArgs e)
        {
        }
    }
}
