/*
 * Sends the computer's current local time to the copter camera three times, 200 ms apart, and then
 * reports success. Each send takes a new sequence byte from a counter kept on the instance. The
 * action matches no flight type or command, so it cannot be built from a flight plan.
 */
using PrireRa.Copters;
using PrireRa.CommercialServices.Models;
using System.Threading;
using System.Threading.Tasks;
using PrireRa.IndustryToolDesktop.Helpers;
using System;

namespace PrireRa.IndustryToolDesktop.Actions
{
    public class Inner_SetCameraTimeAction : MissionActionBase
    {
        protected byte _seq;

        public Inner_SetCameraTimeAction()
        {
            ActionType = (FlightActionType)(-3);
        }

        public override async Task<WorkResult> DoWork(ICopter copter, IMissionAction nextMissionOrAction, CancellationTokenSource cancelToken)
        {
            // Runs three passes (i = 3, 2, 1) and reads the clock again on each, so every send
            // carries the time at that moment.
            for (int i = 3; i > 0; i--)
            {
                LogHelper.MainLog.Debug("设置相机时间");
                DateTime now = DateTime.Now;
                // The year goes in one byte as its offset from 2000, apart from month, day and
                // time of day.
                byte b0 = (byte)(now.Year - 2000);
                byte[] bytes = new byte[] {
                    (byte)now.Month,
                    (byte)now.Day,
                    (byte)now.Hour,
                    (byte)now.Minute,
                    (byte)now.Second,
                    0
                };
                byte b1 = 8;
                await copter.DoCameraAsync(GetSeq(), CameraCommand.SetCameraTime, b0, b1, bytes);
                await Task.Delay(200);
            }
            return WorkResult.Succeed;
        }

        /// <summary>
        /// Pre-increments and wraps, so the first call returns 1 and the series runs 1…255, 0, 1;
        /// 255 + 1 = 256 exceeds 255 and resets to 0.
        /// </summary>
        protected byte GetSeq()
        {
            if (_seq + 1 > 255)
            {
                _seq = 0;
            }
            else
            {
                _seq += 1;
            }
            return _seq;
        }

        public override bool CheckIfMatchedFlightActionType(FlightActionType type)
        {
            return false;
        }

        public override bool CheckIfMatchedFlightCommand(FlightCommand command)
        {
            return false;
        }

        public override FlightActionBase ReturnNewMatchedFlightAction()
        {
            return null;
        }

        public override FlightActionType ReturnMatchedFlightActionType()
        {
            return (FlightActionType)(-3);
        }
    }
}
