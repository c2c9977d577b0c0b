/*
 * Runs a copter's wayline as an ordered queue of mission actions, mirrors progress into per-item
 * display states, and writes mission lists to the flight controller. WriteMissions and SetMissions
 * build the copter-side list behind a generated initialize mission and stamp each waypoint action
 * with its sequence. StartMonitorAsync rebuilds AllMissions from CopterModel.WayLine.SubItems,
 * then awaits each action's DoWork in turn, passing the following action and a per-run
 * CancellationTokenSource. CurrMissionIndex is the shared cursor: it advances after each finished
 * action, ContinueMonitorAsync resumes from it, and it decides which items are marked aborted when
 * a run stops. CopterModel must be assigned before monitoring or writing, because both paths
 * dereference it.
 */
using PrireRa.Copters;
using PrireRa.CommercialServices.Models;
using PrireRa.IndustryToolDesktop.Actions;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Models;
using GalaSoft.MvvmLight;
using GMap.NET.WindowsPresentation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;

namespace PrireRa.IndustryToolDesktop.Managers
{
    public class MissionQueueManager : ObservableObject
    {
        #region # 属性

        /// <summary>
        /// Index into AllMissions of the mission now running or next to run. After an uninterrupted
        /// run it equals AllMissions.Count.
        /// </summary>
        private int _CurrMissionIndex = 0;

        /// <summary>
        /// Replaced at the start of every Start/Continue run, so StopMonitor can only cancel the
        /// most recent run.
        /// </summary>
        private CancellationTokenSource _cts;
        /// <summary>
        /// Copter-side list: the generated initialize mission at index 0, followed by the caller's
        /// missions. It is rebuilt by each WriteMissions or SetMissions call.
        /// </summary>
        private readonly List<IMission> _missionsInCopter;

        WorkResult _WorkResult;
        bool _IsExecutingWayline = false;
        /// <summary>
        /// Trails CurrMissionIndex by one, so it points at the last finished mission rather than
        /// the next one.
        /// </summary>
        int _ShowCurrMissionIndex = 0;

        /// <summary>
        /// 飞机上携带的机载航点
        /// </summary>
        public List<IMissionOnMap> AllMissions { get; protected set; }

        /// <summary>
        /// 当前正在执行的航点
        /// </summary>
        public int CurrMissionIndex
        {
            get { return _CurrMissionIndex; }
            protected set 
            {
                // Set returns true only when the value actually changes, so ShowCurrMissionIndex
                // is recomputed only then. Example: CurrMissionIndex 3 gives 2. Resetting from 5
                // to 0 gives -1, but setting 0 when it is already 0 leaves it unchanged.
                if (Set(ref _CurrMissionIndex, value))
                {
                    ShowCurrMissionIndex = CurrMissionIndex - 1;
                }
            }
        }

        /// <summary>
        /// 当前正在执行的航点
        /// </summary>
        public int ShowCurrMissionIndex
        {
            get { return _ShowCurrMissionIndex; }
            protected set
            {
                Set(ref _ShowCurrMissionIndex, value);
            }
        }
        

        /// <summary>
        /// 是否已经起飞
        /// </summary>
        public bool HasTakenOff { get; set; } = false;

        /// <summary>
        /// 道具数据结构
        /// </summary>
        public CopterModel CopterModel
        {
            // The getter is private, so only this class reads the model. Outside code can only
            // assign it.
            private get;
            set;
        }

        /// <summary>
        /// 工作结果
        /// </summary>
        public WorkResult WorkResult
        {
            get { return _WorkResult; }
            protected set { Set(ref _WorkResult, value); }
        }

        /// <summary>
        /// 是否执行某条航线中
        /// </summary>
        public bool IsExecutingWayline
        {
            get { return _IsExecutingWayline; }
            protected set { Set(ref _IsExecutingWayline, value); }
        }

        /// <summary>
        /// 是否正在执行写点操作
        /// </summary>
        public bool IsBusyingInWriting { get; protected set; } = false;

        /// <summary>
        /// Name of the flight-controller parameter that WriteMissions reads and forces to 1.
        /// WriteMissions spells the same text as a literal instead of using this constant.
        /// </summary>
        public const string KEY_MIS_RESTART = "MIS_RESTART";

        #endregion // 属性

        /// <summary>
        /// 开始监控航线任务
        /// </summary>
        public async Task<WorkResult> StartMonitorAsync()
        {
            // The flags are raised before the first await so bound views see the run as started.
            // CurrMissionIndex must be reset before InitDataFromCopterWayline, because that method
            // assigns states relative to it.
            IsExecutingWayline = true;
            WorkResult = WorkResult.Working;
            CurrMissionIndex = 0;

            //回放起飞动作
            LogHelper.MainLog.Debug($"{CopterModel.Name}-开始回放航线中的航点动作，CurrMissionIndex={CurrMissionIndex}");
            InitDataFromCopterWayline();
            // Each run gets its own token source, and the same instance is handed to every DoWork
            // in this run.
            _cts = new CancellationTokenSource();

            try
            {
                for (int i = CurrMissionIndex; i < AllMissions.Count; ++i)
                {

                    var prevMission = i > 0 ? AllMissions[i - 1] : null;
                    var mission = AllMissions[i];
                    // This is the following item's action, not the item itself. It is null for the
                    // last item.
                    var nextMission = i + 1 < AllMissions.Count ? AllMissions[i + 1].Action : null;

                    //执行飞行动作
                    if (mission.Action != null)
                    {
                        var workResult = await mission.Action.DoWork(
                            CopterModel.Copter,
                            nextMission,
                            _cts);

                        // Turning Canceled into TaskCanceledException routes it to the
                        // OperationCanceledException handler, because it derives from that type.
                        // Every other result lets the loop carry on.
                        if (workResult == WorkResult.Canceled)
                        {
                            LogHelper.MainLog.Debug($"{CopterModel.Name}-就绪中取消操作");
                            throw new TaskCanceledException();
                        }
                    }

                    if (mission is MissionEx missionEx)
                    {
                        LogHelper.MainLog.Debug($"{CopterModel.Name}-第{i}个航点动作回放完成{missionEx.Command}");
                    }
                    else if (mission is MissionExCollectionBase missionCollection)
                    {
                        LogHelper.MainLog.Debug($"{CopterModel.Name}-第{i}个航点动作回放完成{missionCollection}");
                    }

                    UpdateUIStateForOneActionFinished(prevMission, mission);

                    // The index is advanced only after the state update. If DoWork throws,
                    // CurrMissionIndex still points at the mission that failed, so
                    // ContinueMonitorAsync re-runs that mission.
                    CurrMissionIndex += 1;

                }

                WorkResult = WorkResult.Succeed;
            }
            catch (OperationCanceledException canceEx)
            {
                // The states are marked from the index that was interrupted.
                // MakeLastMissionStateToAbort describes the resulting states.
                WorkResult = WorkResult.Canceled;
                MakeLastMissionStateToAbort(CurrMissionIndex);
            }
            catch (TimeoutException timeoutEx)
            {
                // A timeout gives the same Failed outcome as any other exception; only the log
                // context differs.
                WorkResult = WorkResult.Failed;
                MakeLastMissionStateToAbort(CurrMissionIndex);
            }
            catch (Exception)
            {
                WorkResult = WorkResult.Failed;
                MakeLastMissionStateToAbort(CurrMissionIndex);
            }

            // Every exception is caught above, so this line always runs and the flag is always
            // cleared before returning.
            IsExecutingWayline = false;
            LogHelper.MainLog.Debug($"{CopterModel.Name}-回放结束，CurrMissionIndex={CurrMissionIndex}");

            return WorkResult;
        }

        /// <summary>
        /// 继续监控航线任务
        /// </summary>
        /// <returns></returns>
        public async Task<WorkResult> ContinueMonitorAsync()
        {
            // Unlike StartMonitorAsync, this neither rebuilds AllMissions nor resets the index. It
            // needs an earlier Start to have filled AllMissions.
            IsExecutingWayline = true;

            WorkResult = WorkResult.Working;
            LogHelper.MainLog.Debug($"{CopterModel.Name}-开始回放航线中的航点动作，CurrMissionIndex={CurrMissionIndex}");
            // Example: interrupted with CurrMissionIndex 2. Item 1 becomes Arrived, items 2 onward
            // become NotArrived with their actions reset, and the loop restarts at item 2.
            MakeLastMissionStateToNorArrived(CurrMissionIndex);
            _cts = new CancellationTokenSource();

            try
            {
                var iNextIndex = CurrMissionIndex;
                for (int i = iNextIndex; i < AllMissions.Count; ++i)
                {
                    var prevMission = i > 0 ? AllMissions[i - 1] : null;
                    var mission = AllMissions[i];
                    var nextMission = i + 1 < AllMissions.Count ? AllMissions[i + 1].Action : null;

                    //执行飞行动作
                    if (mission.Action != null)
                    {
                        var workResult = await mission.Action.DoWork(
                            CopterModel.Copter,
                            nextMission,
                            _cts);
                        if (workResult == WorkResult.Canceled)
                        {
                            LogHelper.MainLog.Debug($"{CopterModel.Name}-就绪中取消操作");
                            throw new TaskCanceledException();
                        }
                    }

                    if (mission is MissionEx missionEx)
                    {
                        LogHelper.MainLog.Debug($"{CopterModel.Name}-第{i}个航点动作回放完成{missionEx.Command}");
                    }
                    else if (mission is MissionExCollectionBase missionCollection)
                    {
                        LogHelper.MainLog.Debug($"{CopterModel.Name}-第{i}个航点动作回放完成{missionCollection}");
                    }

                    UpdateUIStateForOneActionFinished(prevMission, mission);

                    CurrMissionIndex += 1;

                }

                WorkResult = WorkResult.Succeed;

            }
            catch (OperationCanceledException canceEx)
            {
                WorkResult = WorkResult.Canceled;
                MakeLastMissionStateToAbort(CurrMissionIndex);
            }
            catch (TimeoutException timeoutEx)
            {
                WorkResult = WorkResult.Failed;
                MakeLastMissionStateToAbort(CurrMissionIndex);
            }
            catch (Exception)
            {
                WorkResult = WorkResult.Failed;
                MakeLastMissionStateToAbort(CurrMissionIndex);
            }

            IsExecutingWayline = false;
            LogHelper.MainLog.Debug($"{CopterModel.Name}-回放结束，CurrMissionIndex={CurrMissionIndex}");

            return WorkResult;
        }

        /// <summary>
        /// 停止监控
        /// </summary>
        public void StopMonitor()
        {
            // Does nothing before the first run. Cancellation takes effect only where DoWork
            // observes the token or returns Canceled.
            _cts?.Cancel();
        }

        /// <summary>
        /// 写入航线任务到飞控飞机中
        /// </summary>
        /// <returns></returns>
        public async Task<WriteWpResult> WriteMissions(List<IMission> missions)
        {
            _missionsInCopter.Clear();
            // The initialize mission takes copter slot 0, so the caller's missions occupy slots 1
            // to n on the copter.
            _missionsInCopter.Insert(0, Mission.CreateInitializeMission());
            _missionsInCopter.AddRange(missions);

            var writeResult = await WriteMissionsAdaptively(this._missionsInCopter);

            // A failed write only records WritedError here. Execution still goes on to the
            // parameter step and returns the result.
            if (writeResult.IsSucceed == WriteState.Failed)
            {
                LogHelper.MainLog.Debug($"{CopterModel.Name}-写点失败，没有流程保护逻辑");
                WorkResult = WorkResult.WritedError;
            }

            // Skipped for the MissionObstacleSystem autopilot type. The value is read first so it
            // is written only when it is not already 1.
            if (CopterModel.Copter.ApType != ApType.MissionObstacleSystem)
            {
                try
                {
                    var param = await CopterModel.Copter.GetParamAsync("MIS_RESTART");
                    if (param != 1)
                    {
                        await CopterModel.Copter.SetParamAsync("MIS_RESTART", 1);
                    }
                }
                catch (TimeoutException timeoutEx)
                {
                    // A timeout in the parameter step reports the whole write as failed, even if
                    // the list write succeeded. Other exceptions propagate to the caller.
                    writeResult.IsSucceed = WriteState.Failed;
                }
            }

            // Sequences are stamped on the caller's list, which does not include the initialize
            // mission.
            SetMissionActionSequence(missions);

            return writeResult;
        }

        /// <summary>
        /// 将航线等飞行任务按顺序加入任务队列
        /// </summary>
        /// <param name="missions"></param>
        public void SetMissions(List<IMission> missions)
        {
            // Same list building as WriteMissions, but nothing is sent to the copter and no
            // parameter is touched.
            _missionsInCopter.Clear();
            _missionsInCopter.Insert(0, Mission.CreateInitializeMission());
            _missionsInCopter.AddRange(missions);

            SetMissionActionSequence(missions);
        }

        /// <summary>
        /// 重置工作状态
        /// </summary>
        public void ResetWorkResult()
        {
            WorkResult = WorkResult.None;
        }

        /// <summary>
        /// UI界面初始化
        /// </summary>
        private void InitDataFromCopterWayline()
        {
            AllMissions.Clear();
            ObservableCollection<IMissionOnMap> AllMissionDataSource = CopterModel.WayLine.SubItems;

            bool findedArrivingIndex = false;
            for (int i = 0; i < AllMissionDataSource.Count; ++i)
            {
                // Items before the index become Abort, the item at the index becomes Arriving, and
                // later items become NotArrived with their actions reset. Called from Start with
                // index 0, item 0 is Arriving and all later items are NotArrived.
                if (i == CurrMissionIndex)
                {
                    AllMissionDataSource[i].StateType = MissionExStateType.Arriving;
                    findedArrivingIndex = true;
                }
                else if (findedArrivingIndex)
                {
                    AllMissionDataSource[i].StateType = MissionExStateType.NotArrived;
                    AllMissionDataSource[i].Action?.Reset();
                }
                else
                {
                    AllMissionDataSource[i].StateType = MissionExStateType.Abort;
                }

                //更新动作状态
                if (AllMissionDataSource[i] is MissionEx mission)
                {
                    // Copies the map item's coordinates into its waypoint action, so the action
                    // uses the position currently shown on the map.
                    if (mission.Action is WaypointActionBase action)
                    {
                        action.Latitude = mission.Latitude;
                        action.Longitude = mission.Longitude;
                        action.Altitude = mission.Altitude;
                    }
                    // Only MissionEx and MissionExCollectionBase items are queued. Other items
                    // still receive a state above but are skipped, so AllMissions indices can
                    // differ from SubItems indices.
                    AllMissions.Add(mission);
                }
                else if (AllMissionDataSource[i] is MissionExCollectionBase item)
                {
                    AllMissions.Add(item);
                }
            }
        }


        /// <summary>
        /// 写航线
        /// </summary>
        /// <param name="missions"></param>
        /// <returns></returns>
        private async Task<WriteWpResult> WriteMissionsAdaptively(IList<IMission> missions)
        {
            var result = new WriteWpResult();

            // If another write is in progress, returns InBusy without sending anything.
            if (IsBusyingInWriting)
            {
                result.IsSucceed = WriteState.InBusy;
                return result;
            }

            IsBusyingInWriting = true;

            LogHelper.MainLog.Debug($"{CopterModel.Name}-开始写航线中的航点动作");
            ICopter copter = CopterModel.Copter;

            foreach (var mission in missions)
            {
                if (mission is MissionEx missionEx)
                {
                    if (missionEx.ActionType == FlightActionType.None || missionEx.ActionType == FlightActionType.TakeOff)
                    {
                        // This mutates the caller's mission objects, so after a write, items with
                        // no action or a takeoff action hold 0.0 latitude and longitude.
                        mission.Latitude = mission.Longitude = 0.0;
                    }
                }

                LogHelper.MainLog.Debug($"{CopterModel.Name}-{mission.Command}-{mission.Latitude}-{mission.Longitude}-{mission.Altitude}-{mission.Param1}");
            }

            MissionReadWriteResult writeResult;
            try
            {
                // If this call throws, the exception reaches the WriteMissions caller; the finally
                // block still clears the busy flag.
                writeResult = await copter.WriteMissionListAsync(missions);
            }
            finally
            {
                IsBusyingInWriting = false;
            }
            // Any result type other than Succeeded is reported as Failed.
            result.IsSucceed = writeResult.Type == MissionReadWriteResultType.Succeeded ? WriteState.Succeed : WriteState.Failed;

            LogHelper.MainLog.Debug($"{CopterModel.Name}-结束写航线中的航点动作");
            IsBusyingInWriting = false;

            return result;
        }

        /// <summary>
        /// 为每条航点写入执行顺序标识
        /// </summary>
        /// <param name="missions"></param>
        private void SetMissionActionSequence(List<IMission> missions)
        {
            foreach (var mission in missions)
            {
                // Only MissionEx items whose action is a WaypointActionBase receive a sequence;
                // all other items are left unchanged.
                if (mission is MissionEx missionEx && missionEx.Action is WaypointActionBase action)
                {
                    action.Sequence = mission.Sequence;
                }
            }
        }

        /// <summary>
        /// 未到的航点都设为禁止状态
        /// </summary>
        /// <param name="index"></param>
        private void MakeLastMissionStateToAbort(int index)
        {
            // Example: cancelled while item 2 runs, so the index is 2. Item 1 becomes
            // ArrivingAbort and items 2 onward become Abort. With index 0 only the loop runs; with
            // index equal to Count only the last item changes.
            if (index - 1 >= 0)
            {
                AllMissions[index-1].StateType = MissionExStateType.ArrivingAbort;
            }

            for (int i = index; i < AllMissions.Count; ++i)
            {
                AllMissions[i].StateType = MissionExStateType.Abort;
            }
        }

        /// <summary>
        /// 未执行的航点都设置为未前往状态
        /// </summary>
        /// <param name="index"></param>
        private void MakeLastMissionStateToNorArrived(int index)
        {
            // Mirror of the abort marking: the item just before the index counts as reached, and
            // everything from the index on is prepared for rerunning.
            if (index -1 >= 0)
            {
                AllMissions[index - 1].StateType = MissionExStateType.Arrived;
            }
            for (int i = index; i < AllMissions.Count; ++i)
            {
                AllMissions[i].StateType = MissionExStateType.NotArrived;
                AllMissions[i].Action?.Reset();
            }
        }

        /// <summary>
        /// 某个动作执行结束后需要执行的UI操作
        /// </summary>
        /// <param name="prevMission"></param>
        /// <param name="targetMission"></param>
        private void UpdateUIStateForOneActionFinished(IMissionOnMap prevMission, IMissionOnMap targetMission)
        {
            // An item already marked Abort keeps that state instead of being shown as Left.
            if (prevMission != null && prevMission.StateType != MissionExStateType.Abort)
            {
                prevMission.StateType = MissionExStateType.Left;
            }

            // The finished item is marked Arrived only after its action completes. The next item's
            // state is left as it was.
            targetMission.StateType = MissionExStateType.Arrived;
        }

        public MissionQueueManager()
        {
            _missionsInCopter = new List<IMission>();

            AllMissions = new List<IMissionOnMap>();
        }

        /// <summary>
        /// Kinds of replenishment a write result can report through ReplenishedType; None is the
        /// default value.
        /// </summary>
        public enum ModifyWrittenType
        {
            None,
            ReplenishedTakeOffMission,
            ReplenishedGotoMission
        }

        /// <summary>
        /// Returned from WriteMissions. Within this class only IsSucceed is assigned.
        /// </summary>
        public class WriteWpResult
        {
            /// <summary>
            /// Holds InBusy, Succeed or Failed, as set by WriteMissionsAdaptively and the
            /// MIS_RESTART step.
            /// </summary>
            public WriteState IsSucceed { get; set; }

            public ModifyWrittenType ReplenishedType { get; set; }

            public IMissionAction ReplenishedMissionAction { get; set; }

            /// <summary>
            /// 通知到动作执行层被补充航点之后的下一个动作
            /// </summary>
            public IMissionAction NextMissionActionAfterReplenished { get; set; }

            public int MissionCountWrited { get; set; }
        }
    }
}
