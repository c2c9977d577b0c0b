using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Windows.Threading;
using Xunit;

namespace DorreVia.Tests
{
    /// <summary>
    /// Stands for the WPF dispatcher the copter models hand their UI work to, one for all the tests as the program has
    /// one: a thread of its own runs a dispatcher (Mono's), which runs the posted work one at a time, in order, with this
    /// context current, and ticks the DispatcherTimers made there; a Send from another thread waits for its turn. It
    /// keeps what UI work or a timer's Tick threw, which fails the test (<see cref="AssertNoneFailed"/>) instead of
    /// stopping that thread.
    /// </summary>
    internal sealed class UiContext : SynchronizationContext
    {
        public static readonly UiContext Shared = new UiContext();

        public readonly ConcurrentQueue<Exception> Failed = new ConcurrentQueue<Exception>();
        private Dispatcher _dispatcher;

        private UiContext()
        {
            var ready = new ManualResetEventSlim();
            new Thread(() =>
            {
                _dispatcher = Dispatcher.CurrentDispatcher;
                SetSynchronizationContext(this);
                ready.Set();
                // a Tick that threw ends Mono's frame; the next frame goes on with the same queue and timers
                while (true)
                {
                    try { Dispatcher.PushFrame(new DispatcherFrame()); }
                    catch (Exception e) { Failed.Enqueue(e); }
                }
            }) { IsBackground = true, Name = "UI" }.Start();
            ready.Wait();
        }

        public override void Post(SendOrPostCallback d, object state) =>
            _dispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)(() => Run(d, state)));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (_dispatcher.CheckAccess())
            {
                Run(d, state);
                return;
            }
            using (var done = new ManualResetEventSlim())
            {
                _dispatcher.BeginInvoke(DispatcherPriority.Send, (Action)(() => { Run(d, state); done.Set(); }));
                if (!done.Wait(TimeSpan.FromMinutes(2))) throw new TimeoutException("the UI thread ran nothing for 2 minutes");
            }
        }

        public override SynchronizationContext CreateCopy() => this;

        private void Run(SendOrPostCallback d, object state)
        {
            try { d(state); } catch (Exception e) { Failed.Enqueue(e); }
        }

        public void AssertNoneFailed() => Assert.True(Failed.IsEmpty, "UI work failed: " + string.Join("\n", Failed));
    }
}
