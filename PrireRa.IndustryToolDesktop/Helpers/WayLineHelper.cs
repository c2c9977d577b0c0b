/*
 * Extension methods that move a WayLine between two forms: the on-map list of MissionEx items and
 * MissionExCollectionBase containers in SubItems, and the flat FlightActionBase list stored in its
 * EF entity. RefreshInnerFlightPlan writes SubItems into FlightActionsStorage, and
 * RefreshMissionsByEfEty reads FlightActions back into SubItems. Other methods flatten the wayline
 * for writing into a copter, number items, snap markers, flag warnings and export or import XML.
 * CalWayPointsStretch estimates route length and flight time. It adds up per-segment seconds from
 * the horizontal, vertical and turn formulas below, using one of two fixed parameter sets chosen
 * by copter type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Actions;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.Views;
using PrireRa.CommercialServices.Models;
using GMap.NET;

namespace PrireRa.IndustryToolDesktop.Helpers
{
    /// <summary>
    /// Stateless apart from the two read-only parameter sets at the end, so every method works only
    /// on the wayline or values passed in.
    /// </summary>
    public static class WayLineHelper
    {
        /// <summary>
        /// 生成适用于幻影精灵航线的扩展航线类
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RefreshInnerFlightPlan(this WayLine wayLine)
        {
            // Each container's own action goes into the list directly before its inner actions.
            // RefreshMissionsByEfEty depends on this order when it attaches inner missions to the
            // most recently read container.
            List<FlightActionBase> flightActions = new List<FlightActionBase>();
            foreach (var m in wayLine.SubItems)
            {
                var mission = m as MissionEx;
                if (mission != null)
                {
                    // ConvertToAction returns null for a mission with no Action, so such missions
                    // are left out of the stored plan.
                    var action = ConvertToAction(mission);
                    if (action != null)
                    {
                        flightActions.Add(action);
                    }
                }
                else
                {
                    var missionCollection = m as MissionExCollectionBase;
                    if (missionCollection != null)
                    {
                        var collectionAction = ConvertToAction(missionCollection);
                        flightActions.Add(collectionAction);
                        foreach (var collMission in missionCollection)
                        {
                            var collItemAction = ConvertToAction(collMission);
                            if (collItemAction != null)
                            {
                                flightActions.Add(collItemAction);
                            }
                        }
                    }
                }
            }

            // Replaces the whole stored value with the newly built list, so items removed from
            // SubItems also disappear from storage.
            wayLine.EFEntity.FlightActionsStorage = FlightPlan.ConverterToStorage(flightActions);
        }

        /// <summary>
        /// 更新Missons集合，根据Wayline的EF实体
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RefreshMissionsByEfEty(this WayLine wayLine)
        {
            // Items are appended to SubItems without clearing it first. Calling this twice
            // duplicates every item, so RecoverMissionsByEfEty clears before calling it.
            var ety = wayLine.EFEntity;
            // An empty or null storage string leaves SubItems unchanged.
            if (!string.IsNullOrEmpty(ety.FlightActionsStorage))
            {
                // Most recent container read; later inner missions are attached to it.
                MissionExCollectionBase curCollecton = null;
                // Previous standalone or inner mission, used to copy positions between
                // neighbouring takeoff, goto and landing items.
                MissionEx curMission = null;
                // Containers are recorded with their source action so their values can be applied
                // after the loop, once all their inner missions have been added.
                Dictionary<FlightActionBase, IMissionOnMap> collDic = new Dictionary<FlightActionBase, IMissionOnMap>();
                foreach (var action in ety.FlightActions)
                {
                    var mission = ConvertToMission(action);
                    var curAsCollection = mission as MissionExCollectionBase;
                    if (curAsCollection != null)
                    {
                        curCollecton = curAsCollection;
                        wayLine.SubItems.Add(curCollecton);
                        collDic.Add(action, curCollecton);
                    }
                    else
                    {
                        var curAsMission = mission as MissionEx;
                        if (curAsMission != null)
                        {
                            // An inner action only joins a container if one has already been read;
                            // otherwise it is placed at top level like any other mission.
                            if (curAsMission.Action is IInnerAction && curCollecton != null)
                            {
                                curCollecton.Add(curAsMission);
                            }
                            else
                            {
                                wayLine.SubItems.Add(curAsMission);
                            }

                            // Copies the stored parameters onto the mission. This must happen
                            // before the position fix-ups below, because those read and overwrite
                            // Latitude and Longitude.
                            curAsMission.Action.SetValueByFlightAction(action, curAsMission);

                            if (curMission != null)
                            {
                                // Takeoff, landing and return items have no position of their own
                                // on the map and take the previous mission's point. For example,
                                // [GoTo A, Land] places Land at A.
                                if (curAsMission.Action is TakeOffAction || curAsMission.Action is VtTakeOffAction || curAsMission.Action is LandAction || curAsMission.Action is ReturnAction)
                                {
                                    curAsMission.Latitude = curMission.Latitude;
                                    curAsMission.Longitude = curMission.Longitude;
                                }
                                // A takeoff directly followed by a goto is moved onto the goto's
                                // point. [TakeOff, GoTo A] therefore puts both at A.
                                if (curMission.Action is TakeOffAction || curMission.Action is VtTakeOffAction)
                                {
                                    if (curAsMission.Action is GoToAction)
                                    {
                                        curMission.Latitude = curAsMission.Latitude;
                                        curMission.Longitude = curAsMission.Longitude;
                                    }
                                }
                            }
                            // Loading restores saved state, so the mission is not marked as
                            // edited.
                            curAsMission.IsModified = false;

                            curMission = curAsMission;
                        }
                    }
                }
                
                //为每个容器赋值
                foreach (var item in collDic)
                {
                    // Applied only after the main loop, so each container already holds all its
                    // inner missions when its own values are set.
                    item.Value.Action.SetValueByFlightAction(item.Key, item.Value);
                    item.Value.IsModified = false;
                }
            }
        }

        /// <summary>
        /// 恢复Wayline初始状态，根据Wayline的EF实体
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RecoverMissionsByEfEty(this WayLine wayLine)
        {
            // Clearing is required because RefreshMissionsByEfEty only appends.
            wayLine.SubItems.Clear();
            wayLine.RefreshMissionsByEfEty();
        }

        /// <summary>
        /// 专给飞机使用的，方法在这边进行的调整执行修改迭代并非最终解决
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ConverterToMissionForWritingIntoCopter(this WayLine wayLine, ref List<IMission> list)
        {
            //写入Init Mission
            list.Add(Mission.CreateInitializeMission());
            //写其它航点
            foreach (var m in wayLine.SubItems)
            {
                var mission = m as MissionEx;
                if (mission != null)
                {
                    if (mission.Action is WaypointActionBase)
                    {
                        if (mission.ActionType == FlightActionType.Circle)
                        {
                            mission.Latitude = 0;
                            mission.Longitude = 0;
                        }
                        else if (mission.ActionType == FlightActionType.Loiter || mission.ActionType == FlightActionType.CirclePhoto)
                        {
                            mission.Param1 = mission.Param1;
                        }
                        list.Add(mission);
                    }
                }
                else
                {
                    var missionCollection = m as MissionExCollectionBase;
                    if (missionCollection != null)
                    {
                        foreach (var subMission in missionCollection)
                        {
                            if (subMission.Action is WaypointActionBase)
                            {
                                if (subMission.ActionType == FlightActionType.Circle)
                                {
                                    subMission.Latitude = 0;
                                    subMission.Longitude = 0;
                                }
                                else if (subMission.ActionType == FlightActionType.Loiter || subMission.ActionType == FlightActionType.CirclePhoto)
                                {
                                    subMission.Param1 = subMission.Param1;
                                }
                                list.Add(subMission);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 重新计算索引
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RefreshIndexForSubItem(this WayLine wayline)
        {
            // Numbering is 1-based and continuous across the whole wayline. For example, [item
            // with action, item with action, container{GoTo item, other item}] gives "1", "2",
            // "3", "". Items that are not numbered get an empty string.
            if (wayline != null)
            {
                int index = 0;
                foreach (var item in wayline.SubItems)
                {
                    var mission = item as MissionEx;
                    if (mission != null)
                    {
                        if (mission.Action != null)
                        {
                            mission.Index = (++index).ToString();
                        }
                        else
                        {
                            mission.Index = string.Empty;
                        }
                    }
                    else
                    {
                        var curCollection = item as MissionExCollectionBase;
                        if (curCollection != null)
                        {
                            foreach (var subItem in curCollection)
                            {
                                // Inside containers only GoToAction items are numbered, whereas
                                // top-level missions are numbered whenever they have any action.
                                if (subItem.Action is GoToAction)
                                {
                                    subItem.Index = (++index).ToString();
                                }
                                else
                                {
                                    subItem.Index = string.Empty;
                                }
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// 计算航线的路线长度和所需时间
        /// <param name="startPosition">若不为空，则以此为起点计算路线，不计算目标航线第一个点至起点的距离</param>
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double CalWayPointsStretch(this WayLine wayLine, out TimeSpan timespan, PointLatLng? startPosition = null, PrireRaCopterType copterType = PrireRaCopterType.Ghost)
        {
            // Distance in the units MyGMapControl.CalcDistance returns, summed over horizontal
            // legs only.
            double fDistance = 0;
            // Total estimated time in seconds; converted to the TimeSpan at the end.
            double fReconValue = 0;

            if (wayLine != null)
            {
                // Set after a return leg so a following landing descends from at least Rtl_alt.
                var beFirstTakeOff = false;
                // Origin of the route: the given start position, or else the first goto. Return
                // legs fly back to it.
                MissionEx addAction = null;
                // Last top-level goto; only its altitude is used, as the start height of a
                // landing.
                MissionEx preAction = null;
                // Current position for the next leg. It can be a top-level goto, the last inner
                // goto of a container, or the origin.
                MissionEx curAction = null;
                if (startPosition.HasValue)
                {
                    addAction = new MissionEx()
                    {
                        Latitude = startPosition.Value.Lat,
                        Longitude = startPosition.Value.Lng
                    };
                }

                // Ghost parameters are the default; the Mini, Bat, Max and Jingwei types use the
                // Bat set.
                var fppInfo = Ghost2_0_FlightParamsInfo;
                if (copterType == PrireRaCopterType.Mini || copterType == PrireRaCopterType.Bat || copterType == PrireRaCopterType.Max || copterType == PrireRaCopterType.Jingwei)
                {
                    fppInfo = Bat2_0_FlightParamsInfo;
                }

                var subitems = wayLine.SubItems;
                // Altitude at the end of the previous climb or goto, the starting height for the
                // next vertical leg.
                double lastZAltitude = 0;

                for (int i = 0; i < subitems.Count; i++)
                {
                    var curItem = subitems[i] as MissionEx;

                    if (curItem != null)
                    {
                        //起飞或盘旋起飞
                        if (curItem.Action is TakeOffAction || curItem.Action is VtTakeOffAction)
                        {
                            // Climb time from ground level 0 to the takeoff altitude.
                            double turnAroundTimespan = CalVercitalTimespan(0, curItem.Altitude, fppInfo.Wpnav_speed_up, fppInfo.Wpnav_speed_down, fppInfo.Wpnav_accel_z);
                            if (!double.IsNaN(turnAroundTimespan))
                            {
                                fReconValue += turnAroundTimespan;
                            }
                            lastZAltitude = curItem.Altitude;

                            //起飞调头时间
                            if (startPosition.HasValue)
                            {
                                if (i < subitems.Count - 1)
                                {
                                    var nextItem = subitems[i + 1] as MissionEx;
                                    if (nextItem != null && nextItem.Action is GoToAction)
                                    {
                                        // With a start position, the copter is assumed to face yaw
                                        // 0 on takeoff and must turn toward the first goto.
                                        turnAroundTimespan = CalTurnAroundTimespan(0, startPosition.Value, nextItem, fppInfo.Angle_yaw_speed, fppInfo.Angle_yaw_acc);
                                        if (!double.IsNaN(turnAroundTimespan))
                                        {
                                            fReconValue += turnAroundTimespan;
                                        }
                                    }
                                }
                            }
                        }
                        //普通飞行
                        else if (curItem.Action is GoToAction)
                        {
                            // Without a start position, the first goto becomes the origin, so its
                            // own leg has zero distance and zero horizontal time.
                            if (!startPosition.HasValue && addAction == null)
                            {
                                addAction = curItem;
                            }

                            // Legs start from the previous position only if it is a goto;
                            // otherwise they start from the origin.
                            var fromMission = curAction != null && (curAction.Action is GoToAction) ? curAction : addAction;
                            var horizontalDis = MyGMapControl.CalcDistance(curItem.Latitude, curItem.Longitude, fromMission.Latitude, fromMission.Longitude);
                            // A NaN result (for example from zero speed and zero acceleration) is
                            // skipped rather than added, here and for every other time below.
                            var timeormalTimespan = CalHorizontalTimespan(horizontalDis, fppInfo.Wpnav_speed, fppInfo.Wpnav_accel);
                            if (!double.IsNaN(timeormalTimespan))
                            {
                                fReconValue += timeormalTimespan;
                            }
                            fDistance += horizontalDis;
                            // Vertical time for the altitude change from the previous point, added
                            // on top of the horizontal time, so climbing and moving are not
                            // overlapped.
                            timeormalTimespan = CalVercitalTimespan(lastZAltitude, curItem.Altitude, fppInfo.Wpnav_speed_up, fppInfo.Wpnav_speed_down, fppInfo.Wpnav_accel_z);
                            if (!double.IsNaN(timeormalTimespan))
                            {
                                fReconValue += timeormalTimespan;
                            }

                            //计算调头时间
                            if (i < subitems.Count - 1 && fromMission != null)
                            {
                                var nextItem = subitems[i + 1] as IMissionOnMap;
                                var nextAct = nextItem as MissionEx;
                                if (nextAct != null && (nextAct.Action is ReturnAction))
                                {
                                    // When the next item is a return, the turn is measured toward
                                    // the origin, where the return flies.
                                    nextItem = addAction;
                                }

                                var nextActine = nextItem as MissionEx;
                                if (nextActine != null)
                                {
                                    fReconValue += CalTurnAroundTimespan(fromMission, nextActine, curItem, fppInfo.Angle_yaw_speed, fppInfo.Angle_yaw_acc);
                                }
                                else
                                {
                                    var nextCollection = nextItem as MissionExCollectionBase;
                                    if (nextCollection != null)
                                    {
                                        var firstAction = nextCollection.FirstOrDefault();
                                        // When the next item is a container, the turn is measured
                                        // toward its first item.
                                        fReconValue += CalTurnAroundTimespan(fromMission, firstAction, curItem, fppInfo.Angle_yaw_speed, fppInfo.Angle_yaw_acc);
                                    }
                                }
                            }

                            curAction = curItem;
                            preAction = curItem;
                            lastZAltitude = curItem.Altitude;

                            //如果为悬停任务，加上任务的时间
                            if (curItem.ActionType == FlightActionType.Loiter)
                            {
                                // For loiter items Param1 is added directly as seconds of
                                // hovering.
                                fReconValue += curItem.Param1;
                            }
                        }
                        //返航
                        else if (curItem.Action is ReturnAction)
                        {
                            if (addAction != null && curAction != null)
                            {
                                // A return leg flies from the current position back to the origin
                                // and counts toward both distance and time.
                                var horizontalDis = MyGMapControl.CalcDistance(curAction.Latitude, curAction.Longitude, addAction.Latitude, addAction.Longitude);
                                var timeReturnTimespan = CalHorizontalTimespan(horizontalDis, fppInfo.Wpnav_speed, fppInfo.Wpnav_accel);
                                if (!double.IsNaN(timeReturnTimespan))
                                {
                                    fReconValue += timeReturnTimespan;
                                }
                                fDistance += horizontalDis;
                                beFirstTakeOff = true;
                            }
                        }
                        else if ((curItem.Action is LandAction || curItem.Action is VtLandAction) && preAction != null)
                        {
                            // With the Ghost set, after a return and a last goto at 50: max(15,
                            // 50) − 10 = 40, so 40 / 1.5 ≈ 26.7 s plus 10 / 0.4 = 25 s, about 51.7
                            // s. If the height is 0 or less, only the 25 s slow phase counts.
                            var height = Math.Max(beFirstTakeOff ? fppInfo.Rtl_alt : 0, preAction.Altitude) - fppInfo.Land_slow_alt;
                            var timeLandTimespan = height > 0 ? height / fppInfo.Wpnav_speed_down + fppInfo.Land_slow_alt / fppInfo.Land_speed : fppInfo.Land_slow_alt / fppInfo.Land_speed;
                            if (!double.IsNaN(timeLandTimespan))
                            {
                                fReconValue += timeLandTimespan;
                            }
                        }
                    }
                    else
                    {
                        var curCollection = subitems[i] as MissionExCollectionBase;
                        if (curCollection != null)
                        {
                            // Transit into a container is measured from the current position to
                            // its first inner goto; distance within the container is added by
                            // ReCalStetch.
                            var firstGoToMission = curCollection.FirstOrDefault(x => x.Action is InnerGoToAction);
                            if (firstGoToMission != null && curAction != null)
                            {
                                MissionEx fromMission = curAction;
                                var horizontalDis = MyGMapControl.CalcDistance(fromMission.Latitude, fromMission.Longitude, firstGoToMission.Latitude, firstGoToMission.Longitude);
                                var timeormalTimespan = CalHorizontalTimespan(horizontalDis, fppInfo.Wpnav_speed, fppInfo.Wpnav_accel);
                                if (!double.IsNaN(timeormalTimespan))
                                {
                                    fReconValue += timeormalTimespan;
                                }
                                fDistance += horizontalDis;
                            }

                            var lastInnerGotoMission = curCollection.LastOrDefault(x => x.Action is InnerGoToAction);
                            if (lastInnerGotoMission != null)
                            {
                                // Later legs start from the container's last inner goto.
                                curAction = lastInnerGotoMission;
                            }
                            // The container adds its own internal distance and time through the
                            // ref totals.
                            curCollection.ReCalStetch(fppInfo, ref fDistance, ref fReconValue);
                        }
                    }

                    // Before any goto has been seen, the current position falls back to the
                    // origin, so the first leg can start from the start position.
                    if (curAction == null && addAction != null)
                    {
                        curAction = addAction;
                    }
                }
            }

            timespan = TimeSpan.FromSeconds(fReconValue);
            return fDistance;
        }

        /// <summary>
        /// 计算垂直距离所需时间
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double CalVercitalTimespan(double srcAlt, double targetAlt, double speedUp, double speedDown, double accel)
        {
            double tin;
            // Positive height means climbing; the descent rate alone is used for zero or negative
            // height, with no acceleration phase.
            var height = targetAlt - srcAlt;
            if (height > 0)
            {
                // Climbing with acceleration: if the height exceeds the distance needed to reach
                // full speed, v²/(2a), the climb has an acceleration part plus a constant-speed
                // part. Ghost: v = 2.5, a = 1 gives a threshold of 3.125, so a climb of 30 takes
                // 2.5 + 26.875 / 2.5 = 13.25 s. A 2 m climb takes √4 = 2 s.
                if (height > (speedUp * speedUp) / (2 * accel))
                {
                    tin = speedUp / accel + (height - speedUp * speedUp / (2 * accel)) / speedUp;
                }
                else
                {
                    tin = Math.Sqrt(2 * height / accel);
                }
            }
            else
            {
                // Ghost descent of 15 at 1.5 gives 10 s; equal altitudes give 0.
                tin = Math.Abs(height / speedDown);
            }

            return tin;
        }

        /// <summary>
        /// 计算水平距离所需时间
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double CalHorizontalTimespan(double distance, double speed, double accel)
        {
            double tinh;
            // Acceleration and braking each cover v²/(2a), so the cut-off is v²/a. Ghost: v = 10,
            // a = 1 gives a cut-off of 100. A 300 leg takes 20 + 200 / 10 = 40 before scaling; a
            // 25 leg takes 2·√25 = 10.
            if (distance > speed * speed / accel)
            {
                //梯形公式    
                tinh = 2 * speed / accel + (distance - speed * speed / accel) / speed;
            }
            else
            {
                //三角公式
                tinh = 2 * Math.Sqrt(distance / accel);
            }

            // Every horizontal estimate is scaled up by 5%, so 40 becomes 42 and 10 becomes 10.5.
            return tinh * 1.05;
        }

        /// <summary>
        /// 计算转角所需时间
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double CalTurnAroundTimespan(MissionEx first, MissionEx second, MissionEx center, double angularVelocity, double angularAcc)
        {
            // Needs the center mission's marker to be on a MyGMapControl to project positions;
            // otherwise, or with a zero yaw speed or acceleration, the turn costs 0.
            if (angularVelocity != 0 && angularAcc != 0 && center != null &&
                center.GMapMarker != null && center.GMapMarker.Map is MyGMapControl map)
            {
                // The angle is measured in local screen pixels of the map's current view, not in
                // geographic coordinates.
                var firstGpoint = map.FromLatLngToLocal(new PointLatLng(first.Latitude, first.Longitude));
                var secondGpoint = map.FromLatLngToLocal(new PointLatLng(second.Latitude, second.Longitude));
                var centerGpoint = map.FromLatLngToLocal(new PointLatLng(center.Latitude, center.Longitude));

                var angle = CalAngle(centerGpoint, firstGpoint, secondGpoint);
                // CalAngle gives the inner angle at the center point, so a straight pass (180°)
                // needs no turn, and a right angle needs a 90° turn.
                angle = Math.Abs(180 - angle);

                // NaN arises when a neighbour projects onto the center pixel, for example two
                // missions at the same position.
                if (double.IsNaN(angle))
                {
                    return 0;
                }

                var tacc = angularVelocity / angularAcc;
                // With the Ghost or Bat yaw values (30, 0.5), tacc = 60 and the threshold is 0.25
                // · 60 = 15°. A 90° turn gives delta = 900 + 90 = 990 and tup ≈ −30 + 31.46 ≈ 1.46
                // s. Below the threshold, an 8° turn gives √(8 / 0.5) = 4 s.
                if (angle >= (angularAcc * angularAcc) * tacc)
                {
                    var delta = angularVelocity * angularVelocity - (2 * angularAcc * -angle);
                    if (delta >= 0)
                    {
                        var tup = -angularVelocity + Math.Sqrt(delta);
                        var tdown = -angularVelocity - Math.Sqrt(delta);
                        if (tup >= 0 && tdown < 0)
                        {
                            return tup;
                        }
                        if (tdown >= 0 && tup < 0)
                        {
                            return tdown;
                        }
                        return 0;
                    }
                    return 0;
                }
                return Math.Sqrt(angle / angularAcc);
            }
            return 0;
        }

        /// <summary>
        /// 刷新任务图标位置，有调整高度的任务位置变更而经纬度不变
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpdateMissionMarkersPosition(this WayLine wayline)
        {
            // Set once the first movable mission is found; until then, non-movable items have no
            // anchor and keep their positions.
            var hasFirstGotoMissionEx = false;
            // Most recent movable mission; later non-movable, non-inner missions are snapped onto
            // it.
            MissionEx preGotoMissionEx = null;

            // Top-level missions and the items of each container are visited in one sequence, so a
            // container item can anchor top-level missions after it.
            for (int i = 0; i < wayline.SubItems.Count; i++)
            {
                var item = wayline.SubItems[i] as MissionEx;
                if (item != null)
                {
                    UpdateMissionExPositionSub(wayline, item, ref preGotoMissionEx, ref hasFirstGotoMissionEx);
                }
                else
                {
                    var collection = wayline.SubItems[i] as MissionExCollectionBase;
                    if (collection != null)
                    {
                        foreach (var mission in collection)
                        {
                            UpdateMissionExPositionSub(wayline, mission, ref preGotoMissionEx, ref hasFirstGotoMissionEx);
                        }
                    }
                }
            }

            // When no movable mission exists, every later top-level mission's marker is placed on
            // the first item's marker. This needs the first item to be a MissionEx.
            if (!hasFirstGotoMissionEx && wayline.SubItems.Count > 1)
            {
                var firstWaypointMissionEx = wayline.SubItems[0] as MissionEx;
                if (firstWaypointMissionEx != null)
                {
                    for (int i = 1; i < wayline.SubItems.Count; i++)
                    {
                        var item = wayline.SubItems[i] as MissionEx;
                        if (item != null)
                        {
                            item.GMapMarker.Position = firstWaypointMissionEx.GMapMarker.Position;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 刷新路线
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RefreshRoute(this WayLine wayLine)
        {
            // A null wayline or a wayline without a route is ignored.
            if (wayLine != null)
            {
                var router = wayLine.Route;
                if (router != null)
                {
                    // Rebuilds the route shape on the map the route already belongs to.
                    router.RegenerateShape(wayLine.Route.Map);
                }
            }
        }

        /// <summary>
        /// 扩展可能存在的yaw值的信息和
        /// </summary>
        /// <param name="wayLine"></param>
        /// <param name="newWayline"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ExpendWayline(this WayLine wayLine, out WayLine newWayline)
        {
            // Modifies the passed wayline in place, even when the returned wayline is a new
            // object.
            for (int i = 0; i < wayLine.SubItems.Count; i++)
            {
                var mission = wayLine.SubItems[i] as MissionEx;
                if (mission != null)
                {
                    if (mission.IsSetYaw || mission.IsSetCameraAngle)
                    {
                        // The inserted item shares the original's marker and position. Param1 and
                        // Param3 are 1/0 flags for yaw and camera angle, and Param2 and Param4
                        // carry the values.
                        var insertMission = new MissionEx()
                        {
                            Param1 = mission.IsSetYaw ? 1 : 0,
                            Param2 = mission.SetHeadParam2,
                            Param3 = mission.IsSetCameraAngle ? 1 : 0,
                            Param4 = mission.SetHeadParam4,
                            GMapMarker = mission.GMapMarker,
                            ActionType = FlightActionType.SetYawOrCameraAngle,
                            Command = FlightCommand.SetYawOrCameraAngle,
                            Latitude = mission.Latitude,
                            Longitude = mission.Longitude
                        };
                        // Inserted before the mission. For example, [A with yaw set, B] becomes
                        // [SetYaw, A, B].
                        wayLine.SubItems.Insert(i, insertMission);
                        // Combined with the loop's increment this skips past the original mission,
                        // which now sits at i + 1, so it is not expanded a second time.
                        i++;
                    }
                }
            }

            // Without containers the same instance is returned; otherwise a new WayLine is built
            // with each container replaced by its items in order, and the container objects
            // themselves left out.
            if (!wayLine.SubItems.Any(x => x is MissionExCollectionBase))
            {
                newWayline = wayLine;
            }
            else
            {
                newWayline = new WayLine();
                foreach (var item in wayLine.SubItems)
                {
                    if (item is MissionEx)
                    {
                        newWayline.SubItems.Add(item);
                    }
                    else
                    {
                        var missionCollection = item as MissionExCollectionBase;
                        if (missionCollection != null)
                        {
                            foreach (var subItem in missionCollection)
                            {
                                newWayline.SubItems.Add(subItem);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Treats latitude and longitude as a flat plane with the radius in degrees. The angle is
        /// measured from north toward east, so 0 adds the radius to latitude and 90 adds it to
        /// longitude.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PointLatLng CalCirclePoint(PointLatLng centerPoint, double raduis, float angle)
        {
            double latitude = centerPoint.Lat + raduis * Math.Cos(angle * Math.PI / 180);
            double longitude = centerPoint.Lng + raduis * Math.Sin(angle * Math.PI / 180);
            return new PointLatLng(latitude, longitude);
        }

        /// <summary>
        /// Returns the point on the line from point1 to point2 that lies raduis short of point2,
        /// toward point1, treating degrees as planar. Example: point1 (0,0), point2 (3,4), raduis 5
        /// gives slope 4/3, √(1 + 16/9) = 5/3, x = 3 − 3 = 0, y = 4 − 3·4/3 = 0, so (0,0).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CalPoint(PointLatLng point1, PointLatLng point2, double raduis, out PointLatLng point)
        {
            double x1 = point1.Lat;
            double y1 = point1.Lng;

            double x2 = point2.Lat;
            double y2 = point2.Lng;

            // A vertical line would divide by zero in the slope, so point2 is shifted by a tiny
            // amount.
            if (x1 == x2)
            {
                x2 += 0.000000000001;
            }

            double x;
            if (x1 < x2)
            {
                x = x2 - raduis / Math.Sqrt(1 + (y2 - y1) * (y2 - y1) / ((x2 - x1) * (x2 - x1)));
            }
            else
            {
                x = x2 + raduis / Math.Sqrt(1 + (y2 - y1) * (y2 - y1) / ((x1 - x2) * (x1 - x2)));
            }

            double y = y2 - (x2 - x) * ((y2 - y1) / (x2 - x1));
            point = new PointLatLng(x, y);
        }

        /// <summary>
        /// 根据圆形地图上的半径计算地图上的半径距离
        /// </summary>
        /// <param name="raduis"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double CalMapRaduis(float raduis)
        {
            // Distance covered by one degree of longitude at latitude 23. Dividing by it turns a
            // distance into degrees, so a radius equal to that distance becomes 1.
            var mapRaduis = MyGMapControl.CalcDistance(23, 113, 23, 114);

            return raduis / mapRaduis;
        }

        /// <summary>
        /// 导出航线文件
        /// </summary>
        /// <param name="wayline"></param>
        /// <param name="filename"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ExportWaylineAsFile(this WayLine wayline, string filename)
        {
            // A null wayline writes nothing but still returns true. Only an exception while
            // serializing or writing returns false, and that exception is discarded.
            if (wayline != null)
            {
                try
                {
                    // The EF entity, including its FlightActionsStorage, is what is saved, so
                    // RefreshInnerFlightPlan must have run for the file to reflect current edits.
                    var content = XmlSerialize(wayline.EFEntity);
                    File.WriteAllText(filename, content);
                }
                catch (Exception)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 从文件中导入航线
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="flightPlan"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ImportWaylineFromFile(string filename, out FlightPlan flightPlan)
        {
            // A missing file returns false with a null plan. Read or deserialization errors are
            // not caught and reach the caller.
            if (File.Exists(filename))
            {
                flightPlan = XmlDeserialize<FlightPlan>(File.ReadAllText(filename));
                return true;
            }

            flightPlan = null;
            return false;
        }

        /// <summary>
        /// 扫描航线，修改警告状态
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CheckAndSetWarningStatusIfNeeded(this WayLine wayLine)
        {
            if (wayLine != null && wayLine.SubItems != null)
            {
                // The first item's warning flag is never changed; every later item's flag is
                // recomputed from the item before it.
                for (int i = 0, len = wayLine.SubItems.Count; i < len; i++)
                {
                    var oriWpMission = wayLine.SubItems[i];

                    IMissionOnMap nextWpMission;
                    if (i > -1 && i < (wayLine.SubItems.Count - 1))
                    {
                        nextWpMission = wayLine.SubItems[i + 1];
                    }
                    else
                    {
                        nextWpMission = null;
                    }

                    if (nextWpMission != null)
                    {
                        if (oriWpMission.Action is LandAction)
                        {
                            // Anything after a landing other than a takeoff is flagged, for
                            // example [Land, GoTo] flags GoTo, while [Land, TakeOff] clears it.
                            nextWpMission.IsWarning = !(nextWpMission.Action is TakeOffAction);
                        }
                        else
                        {
                            nextWpMission.IsWarning = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 将Flightction类型转为IMission需要的任务类型
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static IMissionOnMap ConvertToMission(this FlightActionBase flightAction)
        {
            // Collection actions become containers; their inner actions are read as separate
            // missions and attached by RefreshMissionsByEfEty.
            if (flightAction is CollectionFlightActionBase)
            {
                return MissionExCollectionBase.InstanceByFlightAction(flightAction);
            }

            var retMission = new MissionEx(){ ActionType = flightAction.Type };
            // GoTo missions keep the stored name; other missions get a localized name from a
            // resource key built from "FlightActionName_Prefix" and the action type.
            retMission.Name = retMission.Action is GoToAction ? flightAction.Name : App.LangMgr.GetResource("FlightActionName_Prefix" + retMission.ActionType);
            return retMission;
        }

        /// <summary>
        /// 将任务类型转为FlightAction类型
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static FlightActionBase ConvertToAction(this IMissionOnMap mission)
        {
            // Missions without an action produce null, which callers skip.
            if (mission.Action != null)
            {
                var retAction = mission.Action.ReturnNewMatchedFlightAction();
                
                if (mission.Action is GoToAction)
                {
                    if (mission is MissionEx msEx)
                    {
                        retAction.Name = msEx.Name;
                    }
                }
                // Parameters are copied after the name is set, so the mission's values end up in
                // the new flight action.
                mission.Action.CopyValueToFlightAction(retAction, mission);
                return retAction;
            }
            return null;
        }
        
        /// <summary>
        /// Turn time from a fixed heading yaw at currPosition toward next. It needs next's marker
        /// to be on a MyGMapControl, although only coordinates are used.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static double CalTurnAroundTimespan(float yaw, PointLatLng currPosition, MissionEx next, double angularVelocity, double angularAcc)
        {
            if (angularVelocity != 0 && angularAcc != 0)
            {
                if (next?.GMapMarker?.Map is MyGMapControl)
                {
                    double longOff = next.Longitude - currPosition.Lng;
                    double latOff = next.Latitude - currPosition.Lat;

                    double angle;
                    if (latOff != 0)
                    {
                        // Heading in degrees with north as 0 and east as positive: longOff 1,
                        // latOff 1 gives 45. Southward targets are moved into the correct half, so
                        // longOff 1, latOff −1 gives atan(−1) = −45, then 135.
                        angle = Math.Atan(longOff * 1 / latOff) * (180 / Math.PI);

                        if (longOff > 0 && latOff < 0)
                        {
                            angle = 180 + angle;
                        }

                        if (longOff < 0 && latOff < 0)
                        {
                            angle = -180 + angle;
                        }

                        angle = Math.Abs(yaw - angle);
                    }
                    else
                    {
                        // Due east or west gives ±90, used directly without subtracting yaw.
                        angle = longOff > 0 ? 90 : -90;
                    }

                    //一角度旋转到位时间
                    var tacc = angularVelocity / angularAcc;
                    // Same timing as the public overload: with yaw 0 and a 45° heading, delta =
                    // 900 + 45 = 945 and tup ≈ −30 + 30.74 ≈ 0.74 s; below 15° the √(angle / acc)
                    // form applies.
                    if (angle >= (angularAcc * angularAcc) * tacc)
                    {
                        //梯形公式S
                        var delta = angularVelocity * angularVelocity - (2 * angularAcc * -angle);
                        if (delta >= 0)
                        {
                            var tup = -angularVelocity + Math.Sqrt(delta);
                            var tdown = -angularVelocity - Math.Sqrt(delta);
                            if (tup >= 0 && tdown < 0)
                            {
                                return tup;
                            }
                            if (tdown >= 0 && tup < 0)
                            {
                                return tdown;
                            }
                            return 0;
                        }
                        return 0;
                    }
                    //三角公式S
                    return Math.Sqrt(angle / angularAcc);
                }
            }
            return 0;
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static double CalAngle(GPoint cen, GPoint first, GPoint second)
        {
            // Vectors from the center to each neighbour, in pixels.
            long x1 = first.X - cen.X;
            long y1 = first.Y - cen.Y;

            long x2 = second.X - cen.X;
            long y2 = second.Y - cen.Y;

            long ss = (x1 * x2) + (y1 * y2);

            double denominator1 = Math.Sqrt(x1 * x1 + y1 * y1);
            double denominator2 = Math.Sqrt(x2 * x2 + y2 * y2);

            // Angle between the two vectors from their dot product, in degrees from 0 to 180. A
            // zero-length vector gives 0/0, which is NaN.
            return Math.Acos(ss / (denominator1 * denominator2)) * 180 / Math.PI;
        }

        /// <summary>
        /// Adds the distance between consecutive GoTo or CircleAngle missions to value, falling
        /// back to the first such waypoint when the previous item was something else. A
        /// ReturnFirstPoint command adds the way back from the previous waypoint to the first one.
        /// The first waypoint is taken from the missions only when no copter is given.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void CalDistanceBetweenTwoMissionExs(MissionEx thisItem, ref MissionEx preItem, ref MissionEx firstWaypoint, ICopter copter, ref double value)
        {
            if (thisItem != null)
            {
                if (thisItem.Action is GoToAction || thisItem.Action is CircleAngleAction)
                {
                    if (copter == null && firstWaypoint == null)
                    {
                        firstWaypoint = thisItem;
                    }

                    if (preItem != null && (preItem.Action is GoToAction || preItem.Action is CircleAngleAction))
                    {
                        value += MyGMapControl.CalcDistance(thisItem.Latitude, thisItem.Longitude, preItem.Latitude, preItem.Longitude);
                    }
                    else if (firstWaypoint != null)
                    {
                        value += MyGMapControl.CalcDistance(thisItem.Latitude, thisItem.Longitude, firstWaypoint.Latitude, firstWaypoint.Longitude);
                    }

                    preItem = thisItem;
                }
                else if (thisItem.Command == FlightCommand.ReturnFirstPoint)
                {
                    if (firstWaypoint != null && preItem != null)
                    {
                        value += MyGMapControl.CalcDistance(preItem.Latitude, preItem.Longitude, firstWaypoint.Latitude, firstWaypoint.Longitude);
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void UpdateMissionExPositionSub(WayLine wayline, MissionEx missionEx, ref MissionEx preGotoMissionEx, ref bool hasFirstGotoMissionEx)
        {
            // Missions the user can drag become the anchor for the non-movable missions that
            // follow.
            if (missionEx.Action is IMouseMovableAction)
            {
                preGotoMissionEx = missionEx;

                if (!hasFirstGotoMissionEx)
                {
                    hasFirstGotoMissionEx = true;
                    return;
                }
            }
            else if (!(missionEx.Action is IInnerAction) && preGotoMissionEx != null && missionEx.GMapMarker != null)
            {
                var gmarkerpos = preGotoMissionEx.GMapMarker;
                if (gmarkerpos != null)
                {
                    missionEx.GMapMarker.Position = gmarkerpos.Position;
                }

                missionEx.Latitude = preGotoMissionEx.Latitude;
                missionEx.Longitude = preGotoMissionEx.Longitude;
            }
        }

        //XML序列化
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string XmlSerialize<T>(T obj)
        {
            string returnValue = string.Empty;
            // Serializes into memory and decodes the bytes as UTF-8 to return the XML as a string.
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
            using (MemoryStream memoryStream = new MemoryStream())
            {
                xmlSerializer.Serialize(memoryStream, obj);
                returnValue = Encoding.UTF8.GetString(memoryStream.ToArray());
            }

            return returnValue;
        }

        //XML反序列化
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static T XmlDeserialize<T>(string xmlString)
        {
            var retValue = default(T);
            var tSerializer = new XmlSerializer(typeof(T));

            // The string is re-encoded as UTF-8 for the reader; malformed XML makes Deserialize
            // throw.
            using (var reader = new MemoryStream(Encoding.UTF8.GetBytes(xmlString)))
            {
                using (XmlReader xr = XmlReader.Create(reader))
                {
                    retValue = (T)tSerializer.Deserialize(xr);
                }
            }

            return retValue;
        }

        #region Field


        /// <summary>
        /// Default parameter set for time estimates. Speeds divide distances and heights,
        /// accelerations divide speeds, and Land_slow_alt is the final height flown at Land_speed.
        /// </summary>
        private static readonly FlightParamInfo Ghost2_0_FlightParamsInfo = new FlightParamInfo
        {
            Wpnav_speed = 10,
            Wpnav_accel = 1,
            Wpnav_accel_z = 1,
            Land_slow_alt = 10,
            Land_speed = 0.4f,
            Wpnav_speed_up = 2.5f,
            Wpnav_speed_down = 1.5f,

            Rtl_alt = 15,

            Angle_yaw_speed = 30,
            Angle_yaw_acc = 0.5f,

            Circle_rate = 20
        };

        //Bat2.0参数
        private static readonly FlightParamInfo Bat2_0_FlightParamsInfo = new FlightParamInfo
        {
            Wpnav_speed = 10,
            Wpnav_accel = 0.8f,
            Wpnav_accel_z = 1,
            Land_slow_alt = 10,
            Land_speed = 0.35f,
            Wpnav_speed_up = 2f,
            Wpnav_speed_down = 1f,

            Rtl_alt = 15,

            Angle_yaw_speed = 30,
            Angle_yaw_acc = 0.5f,
            Circle_rate = 20
        };
        public const string WAYLINE_FILE_EXT = ".ehwl";

        #endregion Field
    }
}
