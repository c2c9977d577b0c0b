using System;
using System.Threading.Tasks;
using PrireRa.Copter.ClientSdk;
using PrireRa.Copter.ClientSdk.Contracts;
using PrireRa.IndustryToolDesktop.Extensions;
using GalaSoft.MvvmLight.Messaging;
using Enum = System.Enum;
using PrireRa.IndustryToolDesktop.Resources;
using System.Threading;
using System.Windows;
using PrireRa.IndustryToolDesktop.Global;
using PrireRa.Copters;
using PrireRa.Copter.ClientSdk.Utils.Debugs;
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
