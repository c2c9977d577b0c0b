/*
 * Runs a background loop that keeps a connection to a report service and sends queued upload
 * actions through it. Derived classes supply the verification step, which sets IsConnected, and
 * the send for each action. The loop verifies while disconnected and drains the queue while
 * connected. BeginProcess starts the loop, and StopProcess cancels it and clears IsConnected;
 * derived classes use the shared cancellation source for their delays.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using PrireRa.Copters;
using static PrireRa.IndustryToolDesktop.Helpers.SystemEnvir;
using GalaSoft.MvvmLight;

namespace PrireRa.IndustryToolDesktop.Managers
{
    public abstract class ReportUploaderBase : ObservableObject
    {
        protected CancellationTokenSource _ctsUCloud;


        private bool _isRunning;


        public bool IsConnected
        {
            get => _isConnected;
            protected set => Set(() => IsConnected, ref _isConnected, value);
        }

        private bool _isConnected;

        public bool IsRunningProcess => _isRunning;
        protected readonly ConcurrentQueue<UploadAction> _queue;

        public ICopter Copter { get; protected set; }


        public bool IsEnabled
        {
            get => _isEnabled;
            set => Set(() => IsEnabled, ref _isEnabled, value);
        }

        private bool _isEnabled;


        protected ReportUploaderBase()
        {
            _isEnabled = true;
            _queue = new ConcurrentQueue<UploadAction>();
        }


        public virtual void Dispose()
        {
        }


        public void BeginProcess()
        {
            _isRunning = true;
            // Each start gets a new source, so a StopProcess from an earlier run does not cancel
            // this one.
            _ctsUCloud = new CancellationTokenSource();
            Task.Run(Process);
        }

        public void StopProcess()
        {
            _isRunning = false;
            _ctsUCloud?.Cancel();
            IsConnected = false;
        }

        public void SetCopter(ICopter copter)
        {
            this.Copter = copter;
        }

        public void Add(UploadAction action)
        {
            // Actions added while not connected are dropped rather than kept for later.
            if (IsConnected)
            {
                _queue.Enqueue(action);
            }
        }

        private async Task Process()
        {
            try
            {
                while (true)
                {
                    if (!IsConnected)
                    {
                        // With no internet, verification is skipped and the loop only waits two
                        // seconds before checking again.
                        if (InternetChecker.IsConnected)
                        { 
                            await DoWorkWhenNotVerified();
                        }
                    }

                    var verified = true;
                    while (IsConnected && verified)
                    {
                        verified = await DoWorkWhenVerified();
                    }

                    // After StopProcess, IsConnected is false, so the inner loop is skipped,
                    // verified stays true and the loop ends here. A failed send (verified false)
                    // does not end the loop; it goes back to verification.
                    if (verified && _ctsUCloud.IsCancellationRequested)
                    {
                        break;
                    }

                    await Task.Delay(2000);
                }
            }
            catch (TaskCanceledException e)
            {
                // Delays that honour the token throw when StopProcess cancels, which ends the loop
                // through this handler.
                _isRunning = false;
            }
        }

        protected abstract Task<bool> DoWorkWhenNotVerified();

        protected virtual async Task<bool> DoWorkWhenVerified()
        {
            if (_queue.TryDequeue(out var actionItem))
            {
                if (!await HandleOneActionItem(actionItem))
                {
                    // The failed item is not requeued, and clearing IsConnected sends the outer
                    // loop back to verification.
                    IsConnected = false;
                    return false;
                }
            }
            else
            {
                // Idle wait that honours cancellation, so a stop while the queue is empty ends the
                // loop promptly.
                await Task.Delay(1000, _ctsUCloud.Token);
            }

            return true;
        }

        protected abstract Task<bool> HandleOneActionItem(UploadAction actionItem);
    }
}
