/*
 * Answers copter ID requests from an EHCopter by sending the bound CopterModel's RequestCopterID,
 * sending at most one reply per 5 seconds. SetCopter moves the event subscription from the
 * previous model's copter to the new one, and Dispose removes it. Copters that are not EHCopter
 * are bound without a subscription.
 */
using System;
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Models;

namespace PrireRa.IndustryToolDesktop.Managers
{
    public class ReplyCopterIdManager
    {
        /// <summary>
        /// Starts at DateTime.MinValue, so the first request always passes the 5-second check.
        /// </summary>
        private DateTime TimeRetriedToServerAsCopterId { get; set; }

        private CopterModel _copterModel;

        /// <summary>
        /// Unsubscribing before subscribing means calling this twice with the same model leaves one
        /// handler attached, not two. Passing null only detaches.
        /// </summary>
        public void SetCopter(CopterModel copterModel)
        {
            // 解除之前的绑定
            if (_copterModel != null)
            {
                if (_copterModel.Copter is EHCopter ehCopter)
                {
                    ehCopter.ReceivedGettingCopterId -= EhCopter_ReceivedGettingCopterId;
                }
            }
            _copterModel = copterModel;
            
            // 绑定新的飞行器模型
            if (_copterModel != null)
            {
                if (_copterModel.Copter is EHCopter ehCopter)
                {
                    ehCopter.ReceivedGettingCopterId += EhCopter_ReceivedGettingCopterId;
                }
            }

        }

        /// <summary>
        /// Leaves _copterModel assigned and only removes the handler.
        /// </summary>
        public void Dispose()
        {
            if (_copterModel != null)
            {
                if (_copterModel.Copter is EHCopter ehCopter)
                {
                    ehCopter.ReceivedGettingCopterId -= EhCopter_ReceivedGettingCopterId;
                }
            }
        }

        private async void EhCopter_ReceivedGettingCopterId(object sender, string e)
        {
            if (sender is EHCopter ehCopter)
            {
                if (ehCopter.InternalCopter != null)
                {
                    // Despite its name, seconds is a TimeSpan. If the last reply went out at
                    // 10:00:00, a request at 10:00:03 is ignored and one at 10:00:06 is answered.
                    var seconds = DateTime.Now - TimeRetriedToServerAsCopterId;
                    if (seconds.TotalSeconds > 5)
                    {
                        // Stamped before the await, so requests arriving while the send is in
                        // progress are already throttled.
                        TimeRetriedToServerAsCopterId = DateTime.Now;
                        // The ID comes from the bound _copterModel, not from the event's string
                        // argument, which is unused.
                        await ehCopter.SendCopterIDRequest(_copterModel.RequestCopterID);
                    }
                }
            }
        }



    }

}
