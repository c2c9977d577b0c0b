/*
 * Extends the simple action base with a current way line, plus a helper that clones a MissionEx
 * waypoint member by member. The way line starts as an empty WayLine and raises change
 * notification when a subclass replaces it.
 */
using PrireRa.IndustryToolDesktop.Models;
using GalaSoft.MvvmLight;
using System;
using System.Linq;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    public abstract class SimpleWaypointActionViewModelBase : SimpleActionViewModelBase
    {
        #region 字段定义区

        private WayLine _CurrentWayLine;

        #endregion

        #region 属性定义区

        public WayLine CurrentWayLine { get => this._CurrentWayLine; protected set => this.Set(() => this.CurrentWayLine, ref this._CurrentWayLine, value); }

        #endregion

        #region 构造函数

        protected SimpleWaypointActionViewModelBase()
        {
            this._CurrentWayLine = new WayLine();
        }

        #endregion

        #region 公共函数区

        /// <summary>
        /// Builds a new MissionEx and assigns each listed member from item, including the selection
        /// and modification flags, Index and Sequence. Any member not listed keeps the default of a
        /// fresh MissionEx, so a member added to MissionEx must also be added here to be carried
        /// over.
        /// </summary>
        protected MissionEx CopyMissionEx(MissionEx item)
        {
            return new MissionEx()
            {
                Latitude = item.Latitude,
                Longitude = item.Longitude,
                Param1 = item.Param1,
                Param2 = item.Param2,
                Param3 = item.Param3,
                Param4 = item.Param4,
                ActionType = item.ActionType,
                Command = item.Command,
                DashIndex = item.DashIndex,
                Altitude = item.Altitude,
                CameraAngle = item.CameraAngle,
                Index = item.Index,
                IsClockwise = item.IsClockwise,
                EFEntity = item.EFEntity,
                IsModified = item.IsModified,
                IsSelected = item.IsSelected,
                IsSetCameraAngle = item.IsSetCameraAngle,
                IsSetYaw = item.IsSetYaw,
                Name = item.Name,
                OldActionType = item.OldActionType,
                Sequence = item.Sequence,
                SetHeadParam1 = item.SetHeadParam1,
                SetHeadParam2 = item.SetHeadParam2,
                SetHeadParam3 = item.SetHeadParam3,
                SetHeadParam4 = item.SetHeadParam4,
                StateType = item.StateType,
                Yaw = item.Yaw,
                _setHeadMission = item._setHeadMission,
            };
        }

        #endregion
    }
}
