/*
 * Defines two event-argument types and ProcessContext. The first argument type carries an
 * exception. The second carries a URL and lets receivers fill in a filename, arguments and a
 * firewall flag. ProcessContext is a mutable holder for one hosted process: window handles and
 * name, cancellation source, process, URL, task, first-frame flag, named pipe stream and a
 * countdown timer. The class reads none of these fields itself; they are shared with whatever code
 * holds the context. The timer is wired in the constructor but not started, so a caller must set
 * CountForTimeout and call Timer.Start for TimeoutReached to ever fire.
 */
using System;
using System.Windows;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Runtime.InteropServices;

namespace PrireRa.ImageControl
{
    #region event Args    

    #region ProcErrorEventArgs: send process error info
    public class ProcErrorEventArgs : EventArgs
    {
        private Exception _Exception;

        // Exception
        public Exception Exception
        {
            get => _Exception;
            // The setter is protected, so after construction only a derived type can replace the
            // exception.
            protected set => _Exception = value;
        }

        public ProcErrorEventArgs(Exception e)
        {
            Exception = e;
        }
    }
    #endregion

    #region send process File Name event args
    public class ProcNeededProcessFilenameEventArgs : EventArgs
    {
        private string _URL;
        private string _Filename;
        private string _Arguments;
        private bool _IsTryToAddAppToFirewallIsNeeded;

        public string URL
        {
            get => _URL;
            // The URL is fixed by the constructor, while Filename, Arguments and the firewall flag
            // have public setters and can be filled in by whoever receives the event.
            protected set => _URL = value;
        }

        public string Filename
        {
            get => _Filename;
            set => _Filename = value;
        }

        public string Arguments
        {
            get => _Arguments;
            set => _Arguments = value;
        }

        public bool IsTryToAddAppToFirewallIsNeeded
        {
            get => _IsTryToAddAppToFirewallIsNeeded;
            set => _IsTryToAddAppToFirewallIsNeeded = value;
        }

        public ProcNeededProcessFilenameEventArgs(string url)
        {
            URL = url;
        }
    }
    #endregion
    #endregion

    #region ProcessContext
    public class ProcessContext
    {
        #region public events
        public event EventHandler TimeoutReached;
        #endregion
        #region private Vars
        private IntPtr _HWnd;
        private IntPtr _HWndParent;
        private string _WindowName;
        private CancellationTokenSource _Cts;
        private System.Diagnostics.Process _Process;
        private string _URL;
        /// <summary>
        /// Counts remaining one-second ticks: a value of 3 raises TimeoutReached on the third tick,
        /// about three seconds after Timer.Start.
        /// </summary>
        private int _CountForTimeout;
        private readonly System.Timers.Timer _Timer;
        private Task _RunTask;
        private bool _FirstFrame;
        private System.IO.Pipes.NamedPipeServerStream _PipeStream;
        #endregion
        #region public Properties
        /// <summary>
        /// for draw video stream
        /// </summary>
        public IntPtr HWnd
        {
            get => _HWnd;
            set => _HWnd = value;
        }
        /// <summary>
        /// for binding parent
        /// </summary>
        public IntPtr HWndParent
        {
            get => _HWndParent;
            set => _HWndParent = value;
        }
        /// <summary>
        /// get window name
        /// </summary>
        public string WindowName
        {
            get => _WindowName;
            set => _WindowName = value;
        }
        /// <summary>
        /// for cancel task
        /// </summary>
        public CancellationTokenSource Cts
        {
            get => _Cts;
            set => _Cts = value;
        }

        public System.Diagnostics.Process Process
        {
            get => _Process;
            set
            {
                if (_Process != value)
                {
                    _Process = value;
                }
            }
        }

        public string URL
        {
            get => _URL;
            set => _URL = value;
        }

        public int CountForTimeout
        {
            get => _CountForTimeout;
            set => _CountForTimeout = value;
        }

        public System.Timers.Timer Timer => _Timer;

        public Task RunTask
        {
            get => _RunTask;
            set => _RunTask = value;
        }

        public bool FirstFrame
        {
            get => _FirstFrame;
            set => _FirstFrame = value;
        }

        /// <summary>
        /// VCam NamedPipeServerStream
        /// </summary>
        public System.IO.Pipes.NamedPipeServerStream PipeStream
        {
            get => _PipeStream;
            set => _PipeStream = value;
        }

        #endregion
        public ProcessContext()
        {
            _Timer = new System.Timers.Timer();
            // A new context starts with FirstFrame true; the class itself never changes it.
            _FirstFrame = true;

            Timer.Elapsed += Timer_Elapsed;
            // Each tick is 1000 ms, so CountForTimeout is measured in seconds.
            Timer.Interval = 1000;
        }

        /// <summary>
        /// Unhooks, stops and disposes the timer when the context is collected. Process is only
        /// cleared, not killed or disposed, so the external process outlives the context.
        /// </summary>
        ~ProcessContext()
        {
            Timer.Elapsed -= Timer_Elapsed;
            Timer.Stop();
            Timer.Dispose();
            Process = null;
        }

        #region tick
        /// <summary>
        /// Runs on a thread-pool thread, because the timer has no SynchronizingObject set, so
        /// TimeoutReached handlers must marshal any UI work themselves.
        /// </summary>
        private void Timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            CountForTimeout--;
            // Uses <= rather than == so that a count that is already zero or negative still stops
            // the timer on the next tick.
            if (CountForTimeout <= 0)
            {
                System.Timers.Timer t = sender as System.Timers.Timer;
                if (t != null)
                {
                    // The timer is stopped before the event is raised, so a timeout is reported
                    // once unless a handler restarts the timer.
                    t.Stop();
                    try
                    {
                        // Exceptions from handlers are discarded so that they do not escape on the
                        // timer thread.
                        TimeoutReached?.Invoke(this, EventArgs.Empty);
                    }
                    catch (Exception)
                    {

                    }
                }
            }

        }

        #endregion

    }
    #endregion
}
