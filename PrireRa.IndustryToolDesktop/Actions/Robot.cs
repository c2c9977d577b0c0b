/*
 * Runs a queue of AutoEvent steps in order. Callers add steps with AddAutoEvent and then await
 * Start, which gives each step up to three GoToDo calls and reports progress after each success. A
 * step that fails all three calls ends the run early. The queue is cleared whether the run
 * finishes or stops, so steps must be added again before the next Start.
 */
using PrireRa.IndustryToolDesktop.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PrireRa.IndustryToolDesktop.Actions
{
    public class Robot
    {
        private readonly List<AutoEvent> _events;
        /// <summary>
        /// Raised after each successful step with (steps done, total). For example, it gives (2, 5)
        /// after the second of five steps. It is not raised for a failed step.
        /// </summary>
        public event Action<int, int> ProgressChanged;
        public Robot()
        {
            _events = new List<AutoEvent>();
        }
        public async Task Start(CancellationTokenSource cancelToken)
        {
            try
            {
                if (_events != null && _events.Count() > 0)
                {
                    for (int i = 0; i < _events.Count; i++)
                    {
                        AutoEvent nowEvent = _events[i];
                        var event_retry_count = 3;
                        do
                        {
                            LogHelper.MainLog.Debug("do " + "Task Name:" + nowEvent.TaskName());
                            if (!await nowEvent.GoToDo(cancelToken))
                                event_retry_count--;
                            else
                                break;
                        } while (event_retry_count > 0);
                        // All three calls returned false, so the remaining steps are dropped and
                        // Start returns without an error.
                        if (event_retry_count <= 0)
                        {
                            ClearAutoEvent();
                            return;
                        }
                        ProgressChanged?.Invoke(i + 1, _events.Count);
                        nowEvent = null;
                    }
                    ClearAutoEvent();
                    LogHelper.MainLog.Debug("自动任务执行完毕");
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        public void AddAutoEvent(AutoEvent AutoEvent)
        {
            _events.Add(AutoEvent);
        }
        public void ClearAutoEvent()
        {
            _events.Clear();
        }
    }
}
