/*
 * Runs a background loop that forces a full garbage collection about once a second until Stop
 * cancels the shared token source.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Management;

namespace PrireRa.IndustryToolDesktop.Helpers
{
    internal static class GCCollectHelper
    {
        private static CancellationTokenSource _cts;
        public static void Start()
        {
            _cts = new CancellationTokenSource();
            Task.Run(async () =>
            {
                try
                {
                    while (!_cts.IsCancellationRequested)
                    {
                        // This is called directly with null arguments; no Timer raises it.
                        Timer_Elapsed(null, null);
                        // If the token is cancelled during the delay, TaskCanceledException is
                        // thrown and the catch absorbs it, which ends the loop quietly.
                        await Task.Delay(1000, _cts.Token);
                    }
                }
                catch (TaskCanceledException) { }
            });
        }

        public static void Stop()
        {
            _cts?.Cancel();
        }
        private static void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            GC.Collect();
        }
    }
}
