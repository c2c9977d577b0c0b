/*
 * A checking item built on MainCheckingItemModelBase. Its DoWork override completes at once and
 * does not use the cancellation source.
 */
using System.Threading.Tasks;
using System.Threading;
using GalaSoft.MvvmLight.Messaging;

namespace PrireRa.IndustryToolDesktop.Models
{
    internal class SensorCheckingItermModel: MainCheckingItemModelBase
    {
        public override async Task DoWork(CancellationTokenSource cts)
        {
        }
    }
}
