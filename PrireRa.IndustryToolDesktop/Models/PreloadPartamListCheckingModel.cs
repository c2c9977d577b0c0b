/*
 * A checking item derived from MainCheckingItemModelBase. Its DoWork override returns a task that
 * completes immediately, without touching the cancellation source or the copter client.
 */
using System;
using System.Threading.Tasks;
using PrireRa.Copter.ClientSdk;
using GalaSoft.MvvmLight.Messaging;
using Enum = System.Enum;
using System.Threading;
using System.Windows;
using PrireRa.Copters;
using PrireRa.CommercialServices.Models;

namespace PrireRa.IndustryToolDesktop.Models
{
    public class PreloadPartamListCheckingModel : MainCheckingItemModelBase
    {
        public override async Task DoWork(CancellationTokenSource cts)
        {

        }
    }
}
