/*
 * Holds panorama settings for a mission collection and converts them to and from a single
 * pipe-delimited string on the flight action. CopyValueToFlightAction writes five values in a
 * fixed order and SetValueByFlightAction reads them back by position, so the order in both methods
 * must stay the same. The progress properties give a bar its value, maximum and visibility; none
 * of the methods here change them. DoWork only keeps the copter and reports success.
 */
using PrireRa.CommercialServices.Models;
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Models;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System;

namespace PrireRa.IndustryToolDesktop.Actions
{
    public class PanoramaAction2:MissionCollectionActionBase,IPanoramaAction,INoFlightRoutDrawingAction
    {
        private ICopter _copter;

        public int ProgressValue
        {
            get { return _progressValue; }
            // Each progress setter goes through the base Set helper, passing its backing field by
            // reference.
            set { Set(() => ProgressValue, ref _progressValue, value); }
        }

        private int _progressMaximum;

        private int _progressValue;

        private bool _isShowProgressBar;

        public int ProgressMaximum
        {
            get { return _progressMaximum; }
            set { Set(() => ProgressMaximum, ref _progressMaximum, value); }
        }

        public bool IsShowProgressBar
        {
            get { return _isShowProgressBar; }
            set { Set(() => IsShowProgressBar, ref _isShowProgressBar, value); }
        }

        public override bool CheckIfMatchedFlightActionType(FlightActionType type)
        {
            return type == FlightActionType.Panorama;
        }

        public override bool CheckIfMatchedFlightCommand(FlightCommand command)
        {
            return false;
        }

        public override async Task<WorkResult> DoWork(ICopter copter, IMissionAction nextMissionOrAction, CancellationTokenSource cancelToken)
        {
            // The copter is kept on the instance; no flight command is sent here.
            _copter = copter;
            return WorkResult.Succeed;
        }

        public override FlightActionType ReturnMatchedFlightActionType()
        {
            return FlightActionType.Panorama;
        }

        public override FlightActionBase ReturnNewMatchedFlightAction()
        {
            return new PanoramaFlightAction();
        }

        public override void SetValueByFlightAction(FlightActionBase flightAction, IMissionOnMap mission)
        {
            // The base mapping runs only when both types match, unlike CircleAngleAction, where it
            // runs first in every case.
            if (flightAction is PanoramaFlightAction m2v_flightAction && mission is PanoramaMissionExCollection targetMission)
            {
                base.SetValueByFlightAction(flightAction, mission);

                // A null ExtendedParams gives an empty array, so all five fields receive 0.
                var strArr = m2v_flightAction.ExtendedParams?.ToString().Split('|') ?? new string[0];
                var i = 0;
                // i advances only when a part is read, so each field takes the next position and a
                // missing part gives 0. For "50|30|-90|-45|0|" the fields get 50, 30, -90, -45 and
                // 0, and the empty sixth part left by the trailing pipe is never read.
                SetValueByReflection(targetMission.Altitude, "Value", strArr.Length > i ? FloatTryParse(strArr[i++], 0) : 0);
                SetValueByReflection(targetMission.EachAngle, "Value", strArr.Length > i ? FloatTryParse(strArr[i++], 0) : 0);
                SetValueByReflection(targetMission.PTZPitchAngle1, "Value", strArr.Length > i ? FloatTryParse(strArr[i++], 0) : 0);
                SetValueByReflection(targetMission.PTZPitchAngle2, "Value", strArr.Length > i ? FloatTryParse(strArr[i++], 0) : 0);
                SetValueByReflection(targetMission.PTZPitchAngle3, "Value", strArr.Length > i ? FloatTryParse(strArr[i++], 0) : 0);
            }
        }

        public override void CopyValueToFlightAction(FlightActionBase flightAction, IMissionOnMap mission)
        {
            if (flightAction is PanoramaFlightAction m2v_flightAction && mission is PanoramaMissionExCollection targetMission)
            {
                base.CopyValueToFlightAction(flightAction, mission);
                // Every value is followed by a pipe, including the last, which
                // SetValueByFlightAction tolerates because it reads only five parts.
                var stringBuilder = new System.Text.StringBuilder();
                stringBuilder.Append($"{targetMission.Altitude.Value}|");
                stringBuilder.Append($"{targetMission.EachAngle.Value}|");
                stringBuilder.Append($"{targetMission.PTZPitchAngle1.Value}|");
                stringBuilder.Append($"{targetMission.PTZPitchAngle2.Value}|");
                stringBuilder.Append($"{targetMission.PTZPitchAngle3.Value}|");
                m2v_flightAction.ExtendedParams = stringBuilder.ToString();
            }
        }
    }
}
