/*
 * Grid-photo survey action that does no flight work itself: DoWork completes at once with Succeed.
 * Its job is converting between a SurveyGridFlightAction and a SurveyGridMissionExCollection.
 * CopyValueToFlightAction writes the control-bar positions as "lat,lng" pairs joined by '|', and
 * seventeen grid settings as a list in which each setting ends with '|'. SetValueByFlightAction
 * reads both strings back in the same order, so the field order in the two methods must stay in
 * step. The action type is the raw value -100, used by the constructor and both matching methods.
 */
using PrireRa.CommercialServices.Models;
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Models;
using GMap.NET;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace PrireRa.IndustryToolDesktop.Actions
{
    /// <summary>
    /// 网格拍照
    /// </summary>
    public class SurveyGridAction : MissionCollectionActionBase
    {

        #region 只做拍照，不要做其他任何事情

        public SurveyGridAction()
        {
            // The constructor and both matching methods use the same cast value -100, so all three
            // must change together.
            ActionType = (FlightActionType)(-100);
        }

        public override bool CheckIfMatchedFlightActionType(FlightActionType type)
        {
            return (int)type == -100;
        }

        public override bool CheckIfMatchedFlightCommand(FlightCommand command)
        {
            // This action is never matched by a flight command, only by its action type.
            return false;
        }
        public override Task<WorkResult> DoWork(ICopter copter, IMissionAction nextMissionOrAction, CancellationTokenSource cancelToken)
        {
            // Returns an already completed task and sends no copter command, so the copter, next
            // action and token are not used.
            return Task.FromResult(WorkResult.Succeed);
        }

        public override FlightActionType ReturnMatchedFlightActionType()
        {
            return (FlightActionType)(-100);
        }

        public override FlightActionBase ReturnNewMatchedFlightAction()
        {
            return new SurveyGridFlightAction();
        }

        public override void SetValueByFlightAction(FlightActionBase flightAction, IMissionOnMap mission)
        {
            // Nothing happens unless both arguments have the survey-grid types, and the base
            // values are also set only in that case.
            if (flightAction is SurveyGridFlightAction surveyGridFlight && mission is SurveyGridMissionExCollection realMission)
            {
                base.SetValueByFlightAction(flightAction, mission);

                // Each '|'-separated entry holds one control bar as "lat,lng". For example,
                // "30.1000000,120.2000000|30.3000000,120.4000000" gives two points. Parsing uses
                // the invariant culture to match the writer's '.' decimals. An entry without a
                // comma or with a non-number makes this throw.
                var markersInput = surveyGridFlight.ControlBarsPos.Split('|');
                List<PointLatLng> InitBarsPositions = new List<PointLatLng>();

                foreach (var markerInput in markersInput)
                {
                    string[] posEach = markerInput.Split(',');
                    InitBarsPositions.Add(new PointLatLng(double.Parse(posEach[0], CultureInfo.InvariantCulture), double.Parse(posEach[1], CultureInfo.InvariantCulture)));
                }

                // The parsed points are handed to the mission in the order they were written.
                realMission.RefreshControlBars(InitBarsPositions);

                // Because the writer ends every setting with '|', seventeen settings split into
                // eighteen entries, the last one empty.
                var extendParams = surveyGridFlight.ExtendedParams?.ToString().Split('|');

                // iii is the read cursor. Each setting takes the next entry only while one
                // remains, and otherwise uses its default. With three entries, Angle, Altitude and
                // StartPosition are read, and Spacing onward get defaults.
                int iii = 0;

                // Angle, Altitude, Overlap, Sidelap, NewHeading and PTZAngle are objects whose
                // Value property is set. The other settings are set on the mission itself by
                // property name.
                SetValueByReflection(realMission.Angle, "Value", extendParams.Length > iii ? FloatTryParse(extendParams[iii++]) : 0);
                SetValueByReflection(realMission.Altitude, "Value", extendParams.Length > iii ? FloatTryParse(extendParams[iii++]) : 0);
                // The stored integer is cast back to the StartPosition enum, which defaults to 左下角
                // when the entry is missing.
                SetValueByReflection(realMission, nameof(realMission.StartPosition), extendParams.Length > iii ? (Helpers.SurveyHelper.StartPosition)IntTryParse(extendParams[iii++]) : Helpers.SurveyHelper.StartPosition.左下角);
                SetValueByReflection(realMission, nameof(realMission.Spacing), extendParams.Length > iii ? FloatTryParse(extendParams[iii++]) : 0);
                SetValueByReflection(realMission, nameof(realMission.Distance), extendParams.Length > iii ? FloatTryParse(extendParams[iii++]) : 0);
                SetValueByReflection(realMission, nameof(realMission.LeadIn), extendParams.Length > iii ? FloatTryParse(extendParams[iii++]) : 0);
                SetValueByReflection(realMission, nameof(realMission.MinLaneSeparation), extendParams.Length > iii ? IntTryParse(extendParams[iii++]) : 0);
                SetValueByReflection(realMission, nameof(realMission.Overshoot1), extendParams.Length > iii ? FloatTryParse(extendParams[iii++]) : 0);
                SetValueByReflection(realMission, nameof(realMission.Overshoot2), extendParams.Length > iii ? FloatTryParse(extendParams[iii++]) : 0);
                // Overlap and Sidelap default to 1 rather than 0 when their entries are missing.
                SetValueByReflection(realMission.Overlap, "Value", extendParams.Length > iii ? IntTryParse(extendParams[iii++]) : 1);
                SetValueByReflection(realMission.Sidelap, "Value", extendParams.Length > iii ? IntTryParse(extendParams[iii++]) : 1);
                // The flag is true only when the entry is exactly "是". Any other text, including
                // "否", gives false.
                SetValueByReflection(realMission, nameof(realMission.IsModifyHeading), extendParams.Length > iii ? extendParams[iii++] == "是" : false);
                SetValueByReflection(realMission.NewHeading, "Value", extendParams.Length > iii ? FloatTryParse(extendParams[iii++]) : 0);
                SetValueByReflection(realMission, nameof(realMission.IsModifyPTZAngle), extendParams.Length > iii ? extendParams[iii++] == "是" : false);
                // -90 is both the fallback passed to FloatTryParse and the default when the entry
                // is missing.
                SetValueByReflection(realMission.PTZAngle, "Value", extendParams.Length > iii ? FloatTryParse(extendParams[iii++], -90) : -90);
                SetValueByReflection(realMission, nameof(realMission.ScanDirection), extendParams.Length > iii ? IntTryParse(extendParams[iii++]) : 0);
                SetValueByReflection(realMission, nameof(realMission.IsIntervalAutoShooting), extendParams.Length > iii ? extendParams[iii++] == "是" : false);
            }
        }

        public override void CopyValueToFlightAction(FlightActionBase flightAction, IMissionOnMap mission)
        {
            // This has the same type guard as the reader, so other pairs are left untouched.
            if (flightAction is SurveyGridFlightAction surveyGridFlight && mission is SurveyGridMissionExCollection realMission)
            {
                base.CopyValueToFlightAction(flightAction, mission);

                StringBuilder stringBuilder = new StringBuilder();
                // Each bar is written as latitude and longitude with seven decimals in the
                // invariant culture. '|' goes between bars but not after the last one, matching
                // the reader's split.
                for (int i = 0; i < realMission.ControlBars.Count; i++)
                {
                    var marker = realMission.ControlBars[i];
                    stringBuilder.Append(marker.Position.Lat.ToString("0.0000000", CultureInfo.InvariantCulture) + "," + marker.Position.Lng.ToString("0.0000000", CultureInfo.InvariantCulture));
                    if (i < realMission.ControlBars.Count - 1)
                    {
                        stringBuilder.Append("|");
                    }
                }

                surveyGridFlight.ControlBarsPos = stringBuilder.ToString();

                stringBuilder = new StringBuilder();

                // The order from here down must match the read order in SetValueByFlightAction,
                // since fields are found only by position.
                stringBuilder.Append(string.Format("{0}|", realMission.Angle.Value));
                stringBuilder.Append(string.Format("{0}|", realMission.Altitude.Value));
                // StartPosition is stored as its integer value, which the reader casts back to the
                // enum.
                stringBuilder.Append(string.Format("{0}|", (int)realMission.StartPosition));
                stringBuilder.Append(string.Format("{0}|", realMission.Spacing));
                stringBuilder.Append(string.Format("{0}|", realMission.Distance));
                stringBuilder.Append(string.Format("{0}|", realMission.LeadIn));
                stringBuilder.Append(string.Format("{0}|", realMission.MinLaneSeparation));
                stringBuilder.Append(string.Format("{0}|", realMission.Overshoot1));
                stringBuilder.Append(string.Format("{0}|", realMission.Overshoot2));
                stringBuilder.Append(string.Format("{0}|", realMission.Overlap.Value));
                stringBuilder.Append(string.Format("{0}|", realMission.Sidelap.Value));

                // Booleans are stored as the text "是" or "否", and the reader tests only for "是".
                stringBuilder.Append((realMission.IsModifyHeading ? "是" : "否") + "|");
                stringBuilder.Append(string.Format("{0}|", realMission.NewHeading.Value));
                stringBuilder.Append((realMission.IsModifyPTZAngle ? "是" : "否") + "|");
                stringBuilder.Append(string.Format("{0}|", realMission.PTZAngle.Value));
                stringBuilder.Append(string.Format("{0}|", realMission.ScanDirection));
                stringBuilder.Append((realMission.IsIntervalAutoShooting ? "是" : "否") + "|");

                surveyGridFlight.ExtendedParams = stringBuilder.ToString();
            }
        }

        #endregion
    }
}
