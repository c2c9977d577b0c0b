/*
 * Builds a fixed sequence of camera and heading steps for a copter that has a ball camera, runs it
 * through a Robot, and turns the run into a WorkResult. While the robot runs, its progress reports
 * are copied into bindable progress properties so a view can show a progress bar. The remaining
 * overrides tie this action to the Panorama flight action type. After the panorama, whether it
 * succeeded, was canceled or was refused, DoWork turns the copter's yaw toward the next waypoint,
 * unless the robot run threw.
 */
using PrireRa.CommercialServices.Models;
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Helpers;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace PrireRa.IndustryToolDesktop.Actions
{
    public class PanoramaAction : MissionActionBase, IPanoramaAction
    {
        #region 私有变量
        /// <summary>
        /// Set from the copter passed to DoWork and reused by every event built in that call.
        /// </summary>
        private ICopter _copter;     
        /// <summary>
        /// A fresh Robot is created on each DoWork call, so events queued by an earlier run never
        /// carry over.
        /// </summary>
        private Robot _robot;
        #endregion
         
        #region 字段同步属性
        private int _progressMaximum;
        /// <summary>
        /// Raised through Set, so the UI is notified only when the value actually changes.
        /// </summary>
        public int ProgressValue
        {
            get { return _progressValue; }
            set { Set("ProgressValue", ref _progressValue, value); }
        }
        public int ProgressMaximum
        {
            get { return _progressMaximum; }
            set { Set("ProgressMaximum", ref _progressMaximum, value); }
        }

        private int _progressValue;
        private bool _isShowProgressBar;
        public bool IsShowProgressBar
        {
            get { return _isShowProgressBar; }
            set { Set("IsShowProgressBar", ref _isShowProgressBar, value); }
        }
        #endregion
         
        #region 构造函数
        public PanoramaAction()
        {
            ActionType = FlightActionType.Panorama;
        }
        #endregion

        #region DoWork实现

        /// <summary>
        /// ProgressMaximum is left as it was; DoWork sets it again to 100 before each run.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            ProgressValue = 0;
            IsShowProgressBar = false;
        }
       

        /// <summary>
        /// Queues 42 events: one loiter, then eight headings 45 apart from 0 to 315, each with five
        /// events (yaw, pitch 1566, photo, pitch 1780, photo), then a final pitch. That gives 16
        /// photos in total.
        /// </summary>
        public override async Task<WorkResult> DoWork(ICopter copter, IMissionAction nextMissionOrAction, CancellationTokenSource cancelToken)
        {
            // Stays Failed unless the ball-camera branch finishes its run.
            WorkResult result = WorkResult.Failed;
            _copter = copter;
            if (_copter.HasBallCamera)
            {
                ProgressValue = 0;
                // A starting scale only; the robot's own ProgressChanged reports replace both
                // values.
                ProgressMaximum = 100;
                IsShowProgressBar = true;
                try
                {
                    _robot = new Robot();
                    // Unsubscribed in the finally block, so a Robot kept from an earlier run
                    // cannot push progress into this action.
                    _robot.ProgressChanged += _robot_ProgressChanged;

                    _robot.AddAutoEvent(new LoiterEvent(_copter));
                    _robot.AddAutoEvent(new SetYawEvent(_copter, 0));
                    _robot.AddAutoEvent(new SetPTZPitchAngleEvent(_copter, 1566));
                    _robot.AddAutoEvent(new TakePhotoEvent(_copter));
                    _robot.AddAutoEvent(new SetPTZPitchAngleEvent(_copter, 1780));
                    _robot.AddAutoEvent(new TakePhotoEvent(_copter));

                    _robot.AddAutoEvent(new SetYawEvent(_copter, 45));
                    _robot.AddAutoEvent(new SetPTZPitchAngleEvent(_copter, 1566));
                    _robot.AddAutoEvent(new TakePhotoEvent(_copter));
                    _robot.AddAutoEvent(new SetPTZPitchAngleEvent(_copter, 1780));
                    _robot.AddAutoEvent(new TakePhotoEvent(_copter));

                    _robot.AddAutoEvent(new SetYawEvent(_copter, 90));
                    _robot.AddAutoEvent(new SetPTZPitchAngleEvent(_copter, 1566));
                    _robot.AddAutoEvent(new TakePhotoEvent(_copter));
                    _robot.AddAutoEvent(new SetPTZPitchAngleEvent(_copter, 1780));
                    _robot.AddAutoEvent(new TakePhotoEvent(_copter));

                    _robot.AddAutoEvent(new SetYawEvent(_copter, 135));
                    _robot.AddAutoEvent(new SetPTZPitchAngleEvent(_copter, 1566));
                    _robot.AddAutoEvent(new TakePhotoEvent(_copter));
                    _robot.AddAutoEvent(new SetPTZPitchAngleEvent(_copter, 1780));
                    _robot.AddAutoEvent(new TakePhotoEvent(_copter));

                    _robot.AddAutoEvent(new SetYawEvent(_copter, 180));
                    _robot.AddAutoEvent(new SetPTZPitchAngleEvent(_copter, 1566));
                    _robot.AddAutoEvent(new TakePhotoEvent(_copter));
                    _robot.AddAutoEvent(new SetPTZPitchAngleEvent(_copter, 1780));
                    _robot.AddAutoEvent(new TakePhotoEvent(_copter));

                    _robot.AddAutoEvent(new SetYawEvent(_copter, 225));
                    _robot.AddAutoEvent(new SetPTZPitchAngleEvent(_copter, 1566));
                    _robot.AddAutoEvent(new TakePhotoEvent(_copter));
                    _robot.AddAutoEvent(new SetPTZPitchAngleEvent(_copter, 1780));
                    _robot.AddAutoEvent(new TakePhotoEvent(_copter));

                    _robot.AddAutoEvent(new SetYawEvent(_copter, 270));
                    _robot.AddAutoEvent(new SetPTZPitchAngleEvent(_copter, 1566));
                    _robot.AddAutoEvent(new TakePhotoEvent(_copter));
                    _robot.AddAutoEvent(new SetPTZPitchAngleEvent(_copter, 1780));
                    _robot.AddAutoEvent(new TakePhotoEvent(_copter));

                    _robot.AddAutoEvent(new SetYawEvent(_copter, 315));
                    _robot.AddAutoEvent(new SetPTZPitchAngleEvent(_copter, 1566));
                    _robot.AddAutoEvent(new TakePhotoEvent(_copter));
                    _robot.AddAutoEvent(new SetPTZPitchAngleEvent(_copter, 1780));
                    _robot.AddAutoEvent(new TakePhotoEvent(_copter));

                    // Returns the gimbal to the pitch used first at every heading, rather than
                    // leaving it at the second one.
                    _robot.AddAutoEvent(new SetPTZPitchAngleEvent(_copter, 1566));

                    LogHelper.MainLog.Debug($"id:{this.GetHashCode()} 自动拍摄机器人任务开始 time:{DateTime.Now}");
                    await _robot.Start(cancelToken);
                    // Only the token is checked after Start returns, so a cancel that arrives
                    // after the last event still gives Canceled.
                    if (cancelToken.IsCancellationRequested)
                    {
                        result = WorkResult.Canceled;
                    }
                    else
                    {
                        result = WorkResult.Succeed;
                    }
                }
                finally
                {
                    // Null only if the Robot constructor threw; an exception from Start still
                    // passes through here and then leaves DoWork, which skips the yaw step below.
                    if (_robot != null)
                    {
                        _robot.ProgressChanged -= _robot_ProgressChanged;
                    }
                    // Runs even on an exception, so the bar is never left showing after a failed
                    // run.
                    IsShowProgressBar = false;
                }
            }
            else
            {
                // No robot is built here, but the method still goes on to the yaw step before
                // returning Failed.
                LogHelper.MainLog.Debug($"启动{this}任务失败：未安装自动拍摄机器人");
                result = WorkResult.Failed;
            }

            //设置偏航面向下一个航点防止航线作业完成后操控员移动飞机
            await MakeYawPointToNextWaypointIfNecessary(copter,nextMissionOrAction);

            return result;
        }

       


        public override bool CheckIfMatchedFlightActionType(FlightActionType type)
        {
            return type == FlightActionType.Panorama;
        }

        /// <summary>
        /// Returning false means no flight command ever maps to this action; it is matched only by
        /// its type.
        /// </summary>
        public override bool CheckIfMatchedFlightCommand(PrireRa.Copters.FlightCommand command)
        {
            return false;
        }

        /// <summary>
        /// Each call hands back a new PanoramaFlightAction instance.
        /// </summary>
        public override FlightActionBase ReturnNewMatchedFlightAction()
        {
            return new PanoramaFlightAction();
        }

        public override FlightActionType ReturnMatchedFlightActionType()
        {
            return FlightActionType.Panorama;
        }
        #endregion
        /// <summary>
        /// Can be called many times during a run; each call overwrites both the value and the
        /// maximum with the robot's latest counts.
        /// </summary>
        private void _robot_ProgressChanged(int progressValue, int progressMax)
        {
            ProgressValue = progressValue;
            ProgressMaximum = progressMax;
        }
    }
}
