using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using NetFwTypeLib;

namespace PrireRa.ImageControl
{
    /// <summary>
    /// 宿主控件的基类
    /// </summary>
    public abstract class ProcessPlayHostBase
    {

        #region
        protected const int HWND_TOP = 0;
        protected const int HWND_BOTTOM = 1;
        protected const int HWND_TOPMOST = -1;
        protected const int HWND_NOTOPMOST = -2;
        protected enum WindowStyles : uint
        {
            /// <summary>The window is an overlapped window.</summary>
            WS_OVERLAPPED = 0x00000000,

            /// <summary>The window is a pop-up window.</summary>
            WS_POPUP = 0x80000000u,

            /// <summary>The window is a child window.</summary>
            WS_CHILD = 0x40000000,

            /// <summary>The window is initially minimized.</summary>
            WS_MINIMIZE = 0x20000000,

            /// <summary>The window is initially visible.</summary>
            WS_VISIBLE = 0x10000000,

            /// <summary>The window is initially disabled.</summary>
            WS_DISABLED = 0x8000000,

            /// <summary>
            /// Clips child windows relative to each other; that is, when a particular child window receives a WM_PAINT message,
            /// the WS_CLIPSIBLINGS style clips all other overlapping child windows out of the region of the child window's update
            /// region. If WS_CLIPSIBLINGS is not specified and child windows overlap, it is possible, when drawing within the
            /// client area of a child window, to draw within the client area of a neighboring child window.
            /// </summary>
            WS_CLIPSIBLINGS = 0x4000000,

            /// <summary>Excludes the area occupied by child windows when drawing occurs within the parent window.</summary>
            WS_CLIPCHILDREN = 0x2000000,

            /// <summary>The window is initially maximized.</summary>
            WS_MAXIMIZE = 0x1000000,

            /// <summary>The window has a thin-line border.</summary>
            WS_BORDER = 0x800000,

            /// <summary>The window has a border of a style typically used with dialog boxes.</summary>
            WS_DLGFRAME = 0x400000,

            /// <summary>
            /// The window has a vertical scroll bar.
            /// </summary>
            WS_VSCROLL = 0x200000,

            /// <summary>
            /// The window has a horizontal scroll bar.
            /// </summary>
            WS_HSCROLL = 0x100000,

            /// <summary>The window has a window menu on its title bar.</summary>
            WS_SYSMENU = 0x80000,

            /// <summary>The window has a sizing border.</summary>
            WS_THICKFRAME = 0x40000,

            WS_GROUP = 0x20000,

            /// <summary>The window is a control that can receive the keyboard focus when the user presses the TAB key.</summary>
            WS_TABSTOP = 0x10000,

            /// <summary>The window has a minimize button.</summary>
            WS_MINIMIZEBOX = 0x20000,

            /// <summary>The window has a maximize button.</summary>
            WS_MAXIMIZEBOX = 0x10000,

            /// <summary>The window has a title bar.</summary>
            WS_CAPTION = WS_BORDER | WS_DLGFRAME,

            /// <summary>The window is an overlapped window.</summary>
            WS_TILED = 0x00000000,

            /// <summary>The window is initially minimized.</summary>
            WS_ICONIC = 0x20000000,

            /// <summary>The window has a sizing border.</summary>
            WS_SIZEBOX = 0x40000,

            /// <summary>The window is an overlapped window.</summary>
            WS_TILEDWINDOW = WS_OVERLAPPEDWINDOW,

            /// <summary>The window is an overlapped window.</summary>
            WS_OVERLAPPEDWINDOW = WS_OVERLAPPED | WS_CAPTION | WS_SYSMENU | WS_THICKFRAME | WS_MINIMIZEBOX | WS_MAXIMIZEBOX,

            /// <summary>The window is a pop-up window.</summary>
            WS_POPUPWINDOW = WS_POPUP | WS_BORDER | WS_SYSMENU,

            /// <summary>The window is a child window.</summary>
            WS_CHILDWINDOW = 0x40000000,

            /// <summary>
            /// Specifies a window that has a double border.
            /// </summary>
            WS_EX_DLGMODALFRAME = 0x00000001,

            /// <summary>
            /// Specifies that a child window created with this style does not send the WM_PARENTNOTIFY message to its parent
            /// window when it is created or destroyed.
            /// </summary>
            WS_EX_NOPARENTNOTIFY = 0x00000004,

            /// <summary>
            /// Specifies that a window created with this style should be placed above all non-topmost windows and should stay above
            /// them, even when the window is deactivated. An application can use the SetWindowPos function to add or remove this
            /// attribute.
            /// </summary>
            WS_EX_TOPMOST = 0x00000008,

            /// <summary>
            /// Specifies that a window created with this style accepts drag-drop files.
            /// </summary>
            WS_EX_ACCEPTFILES = 0x00000010,

            /// <summary>
            /// Specifies that a window created with this style is to be transparent. That is, any windows that are beneath the window
            /// are not obscured by the window. A window created with this style receives WM_PAINT messages only after all sibling
            /// windows beneath it have been updated. Windows with this style cannot be effectively activated using either the mouse
            /// or the keyboard.
            /// </summary>
            WS_EX_TRANSPARENT = 0x00000020,

            /// <summary>
            /// Specifies that a window is an MDI child window.
            /// </summary>
            WS_EX_MDICHILD = 0x00000040,

            /// <summary>
            /// Specifies that a window created with this style is intended to be used as a floating toolbar.
            /// A tool window has a title bar that is shorter than a normal title bar, and the window title is
            /// drawn using a smaller font. A tool window does not appear in the taskbar or in the dialog that
            /// appears when the user presses ALT+TAB. If a tool window has a system menu, its icon is not
            /// displayed on the title bar. However, you can display the system menu by right-clicking or
            /// by pressing ALT+SPACE.
            /// </summary>
            WS_EX_TOOLWINDOW = 0x00000080,

            /// <summary>
            /// Specifies that a window has a border with a raised edge.
            /// </summary>
            WS_EX_WINDOWEDGE = 0x00000100,

            /// <summary>
            /// Specifies that a window has a border with a sunken edge.
            /// </summary>
            WS_EX_CLIENTEDGE = 0x00000200,

            /// <summary>
            /// The title bar of the window includes a question mark.
            /// </summary>
            WS_EX_CONTEXTHELP = 0x00000400,

            /// <summary>
            /// The window has generic "right-aligned" properties. This depends on the window class. This style has an effect only if
            /// the shell language is Hebrew, Arabic, or another language that supports reading-order alignment; otherwise, the style
            /// is ignored.
            /// Using the WS_EX_RIGHT style for static or edit controls has the same effect as using the SS_RIGHT or ES_RIGHT style,
            /// respectively. Using this style with button controls has the same effect as using BS_RIGHT and BS_RIGHTBUTTON styles.
            /// </summary>
            WS_EX_RIGHT = 0x00001000,

            /// <summary>
            /// The window has generic left-aligned properties. This is the default.
            /// </summary>
            WS_EX_LEFT = 0x00000000,

            /// <summary>
            /// If the shell language is Hebrew, Arabic, or another language that supports reading order alignment,
            /// the window text is displayed using right-to-left reading-order properties. For other languages, the style is ignored.
            /// </summary>
            WS_EX_RTLREADING = 0x00002000,

            /// <summary>
            /// The window text is displayed using left-to-right reading-order properties. This is the default.
            /// </summary>
            WS_EX_LTRREADING = 0x00000000,

            /// <summary>
            /// If the shell language is Hebrew, Arabic, or another language that supports reading order alignment,
            /// the vertical scroll bar (if present) is to the left of the client area. For other languages, the style is ignored.
            /// </summary>
            WS_EX_LEFTSCROLLBAR = 0x00004000,

            /// <summary>
            /// The vertical scroll bar (if present) is to the right of the client area. This is the default.
            /// </summary>
            WS_EX_RIGHTSCROLLBAR = 0x00000000,

            /// <summary>
            /// Used to create a control that supports tabbing.
            /// </summary>
            WS_EX_CONTROLPARENT = 0x00010000,

            /// <summary>
            /// Specifies a window with a three-dimensional border style intended to be used for items that do not accept user input.
            /// </summary>
            WS_EX_STATICEDGE = 0x00020000,

            /// <summary>
            /// Forces a top-level window onto the taskbar when the window is visible.
            /// </summary>
            WS_EX_APPWINDOW = 0x00040000,

            /// <summary>
            /// Specifies a window that has a border with a raised edge.
            /// </summary>
            WS_EX_OVERLAPPEDWINDOW = WS_EX_WINDOWEDGE | WS_EX_CLIENTEDGE,

            /// <summary>
            /// Specifies a window that is a modeless dialog box with a raised border.
            /// </summary>
            WS_EX_PALETTEWINDOW = WS_EX_WINDOWEDGE | WS_EX_TOOLWINDOW | WS_EX_TOPMOST,

            /// <summary>
            /// Specifies a window that supports transparency.
            /// </summary>
            WS_EX_LAYERED = 0x00080000,

            /// <summary>
            /// This window does not pass its window layout to its child windows.
            /// </summary>
            WS_EX_NOINHERITLAYOUT = 0x00100000,

            /// <summary>
            /// If the shell language is Hebrew, Arabic, or another language that supports reading-order alignment,
            /// the horizontal origin of the window is on the right edge. Increasing horizontal values advance to the left.
            /// </summary>
            WS_EX_LAYOUTRTL = 0x00400000,

            /// <summary>
            /// Paints all descendants of a window in bottom-to-top painting order using double-buffering. For more information, see
            /// Remarks. This cannot be used if the window has a class style of either CS_OWNDC or CS_CLASSDC. Windows 2000:  This
            /// style is not supported.
            /// </summary>
            WS_EX_COMPOSITED = 0x02000000,

            /// <summary>
            /// A top-level window created with this style does not become the foreground window when the user clicks it. The system
            /// does not bring this window to the foreground when the user minimizes or closes the foreground window. The window should
            /// not be activated through programmatic access or via keyboard navigation by accessible technology, such as Narrator.
            /// To activate the window, use the SetActiveWindow or SetForegroundWindow function.
            /// The window does not appear on the taskbar by default. To force the window to appear on the taskbar, use the WS_EX_APPWINDOW style.
            /// </summary>
            WS_EX_NOACTIVATE = 0x08000000
        }
        protected const int GWL_STYLE = -16;
        #endregion
        #region WinAPI
        [DllImport("user32.dll", SetLastError = true)]
        protected static extern bool MoveWindow(IntPtr hWnd, int X, int Y, int nWidth, int nHeight, bool bRepaint);

        [DllImport("kernel32.dll")]
        protected static extern int GetLastError();

        [DllImport("user32.dll")]
        protected static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);

        [DllImport("user32.dll")]
        protected static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll", SetLastError = true)]
        protected static extern int ShowWindow(IntPtr hWnd, uint nCmdShow);

        [DllImport("user32.dll")]
        protected static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        protected static extern int PostMessage(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32")]
        protected static extern bool SetWindowPos(IntPtr hWnd, int hWndlnsertAfter, int x, int y, int cx, int cy, uint swpFlags);

        [DllImport("user32.dll")]
        protected static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        protected static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);



        protected const int SWP_NOSIZE = 0x1;
        protected const int SWP_NOMOVE = 0x2;
        protected const int SWP_NOZORDER = 0x4;
        protected const int SWP_NOREDRAW = 0x8;
        protected const int SWP_NOACTIVATE = 0x10;
        protected const int SWP_FRAMECHANGED = 0x20;
        protected const int SWP_SHOWWINDOW = 0x0040;
        protected const int SWP_HIDEWINDOW = 0x0080;
        #endregion
        /// <summary>
        /// 最大重连次数
        /// </summary>
        private int _timeoutSecondsMax = 10;
        /// <summary>
        /// 参数分隔符
        /// </summary>
        public const string DefaultArgumentsSplitter = "|";
        /// <summary>
        /// 动态链接库父窗口句柄
        /// </summary>
        private IntPtr _hParentWnd;

        /// <summary>
        /// 进程上下文
        /// </summary>
        protected ProcessContext _processContextCurr;
        /// <summary>
        /// URL地址
        /// </summary>
        protected string _url;


        protected static INetFwMgr _netFwMgr;
        protected static readonly Dictionary<string, string> _firewallApps = new Dictionary<string, string>();


        /// <summary>
        /// 显示停止
        /// </summary>
        public event EventHandler Exited;
        /// <summary>
        /// 显示播放
        /// </summary>
        public event EventHandler Playing;
        /// <summary>
        /// 获取到画面帧
        /// </summary>
        public event EventHandler GotFrame;
        /// <summary>
        /// 丢失画面帧
        /// </summary>
        public event EventHandler LostFrame;
        /// <summary>
        /// 重连超时
        /// </summary>
        public event EventHandler TimeoutReached;
        public event EventHandler<ProcErrorEventArgs> ErrorOccured;
        public event EventHandler<ProcNeededProcessFilenameEventArgs> NeededProcessFilename;
        public Size PlayerSize { get; set; }
        public bool IsContractByPipe { get; set; }
        public bool IsInited { get; protected set; }
        public bool IsPlaying { get; protected set; }
        public bool IsProcessRunning
        {
            get
            {
                var pc = _processContextCurr;
                return pc != null && !pc.Process.HasExited;
            }
        }

        /// <summary>
        /// 放大
        /// </summary>
        public abstract void ZoomIn();
        /// <summary>
        /// 缩小
        /// </summary>
        public abstract void ZoomOut();
        /// <summary>
        /// 停止放大
        /// </summary>
        public abstract void StopZoomIn();
        /// <summary>
        /// 停止缩小
        /// </summary>
        public abstract void StopZoomOut();
        protected abstract bool AnalyzeFrameDataString(string content, string url, out bool bHasGotFrame);
        protected abstract string AddArguments(string url, string desiredWinName, IntPtr parenthWnd);
        public void Init(IntPtr hParentWnd, Size size, int timeoutSeconds = 15)
        {
            _timeoutSecondsMax = timeoutSeconds;
            _hParentWnd = hParentWnd;
            PlayerSize = size;
            IsInited = true; 
        }
        public virtual void Dispose()
        {
            KillInner();
            IsInited = false;
            _url = null;
        }
        public async Task StartProcessAndPlay(string url)
        {
            if (!IsInited) return;
            if (string.IsNullOrEmpty(url))
            {
                KillInner(bInvokeStoppedEvent: true);
                return;
            }
            _url = url;
            KillInner();
            DateTime now = DateTime.Now;
            Random random = new Random(now.Millisecond);
            var desiredWindowName = $"{now.ToString("yyyyMMddHHmmss")}{random.Next(100, 999)}";
            var processContext = new ProcessContext()
            {
                Cts = new CancellationTokenSource(),
                WindowName = desiredWindowName,
                HWndParent = _hParentWnd,
                URL = url
            };
            processContext.TimeoutReached += Process_TimeoutReached;

            if (IsContractByPipe)
            {
                processContext.PipeStream = new NamedPipeServerStream(desiredWindowName);
            }

            IsPlaying = true;
            var arg = new ProcNeededProcessFilenameEventArgs(url);
            NeededProcessFilename?.Invoke(this, arg);
            var processFilename = arg.Filename;

            if (!string.IsNullOrEmpty(processFilename))
            {

                if (arg.IsTryToAddAppToFirewallIsNeeded)
                {
                    string appname = Path.GetFileNameWithoutExtension(processFilename);
                    lock (_firewallApps)
                    {
                        if (!_firewallApps.ContainsKey(appname))
                        {
                            try
                            {
                                NetFwAddApps(appname, processFilename);
                                _firewallApps.Add(appname, string.Empty);
                            }
                            catch { }
                        }
                    }
                }

                string arguments = AddArguments(url, desiredWindowName, processContext.HWndParent);



                Process proc = new Process();
                proc.StartInfo.FileName = processFilename;
                proc.StartInfo.Arguments = arguments;
                proc.StartInfo.CreateNoWindow = true;
                proc.StartInfo.RedirectStandardError = true;
                proc.StartInfo.RedirectStandardOutput = true;
                proc.StartInfo.UseShellExecute = false;
                processContext.Process = proc;

                if (!IsContractByPipe)
                {
                    proc.EnableRaisingEvents = true; // 打开进程退出后触发Exited事件，必须要设置为true
                    RegisterProcessEvent(proc);
                }

                try
                {
                    proc.Start();
                    _processContextCurr = processContext;
                    if (IsContractByPipe)
                    {
                        StartReceivingPipeMsgLoop(processContext);
                    }
                    else
                    {
                        proc.BeginOutputReadLine();
                        proc.BeginErrorReadLine();
                    }
                    await Monitor(processContext);
                }
                catch (Win32Exception ex)
                {
                    UnregisterProcessEvent(proc);
                    ErrorOccured?.Invoke(this, new ProcErrorEventArgs(ex));
                }
            }
        }
        private async Task Monitor(ProcessContext procCxt)
        {

            procCxt.HWnd = IntPtr.Zero;
            var bEmbedded = false; // 是否已经宿主
            var cn = 40; // 查询动态链接库句柄次数

            try
            {
                while (!procCxt.Cts.IsCancellationRequested)
                {
                    if (procCxt.HWnd == IntPtr.Zero) // 没有窗口句柄
                    {
                        procCxt.HWnd = FindWindow(null, procCxt.WindowName);
                        cn--;
                    }

                    if (cn <= 0)
                    {
                        KillInner(bInvokeStoppedEvent: true); // 动态链接库没有创建完成
                        break;
                    }


                    if (procCxt.HWnd != IntPtr.Zero)
                    {// 找到了动态链接库的句柄
                        if (!bEmbedded)
                        {
                            await Task.Delay(500); // 这个是为了防止没有先播放视频，直接调用ShowWindow会导致全屏播放的问题

                            bEmbedded = true;
                            var xx = SetParent(procCxt.HWnd, _hParentWnd);
                            if (xx == IntPtr.Zero)
                            { // error
                                var error = GetLastError();
                            }

                            await Task.Delay(50, procCxt.Cts.Token); // 这个是为了防止没有先播放视频，直接调用ShowWindow会导致全屏播放的问题
                            while (true)
                            {
                                if (MoveWindow(procCxt.HWnd, 0, 0, (int)PlayerSize.Width, (int)PlayerSize.Height, false))
                                {
                                    break;
                                }
                                else
                                {
                                    await Task.Delay(500, procCxt.Cts.Token);
                                }
                            }
                            SetNoneWindowStyle(procCxt.HWnd);

                        }
                        procCxt.CountForTimeout = _timeoutSecondsMax;
                        procCxt.Timer.Start();
                        break;
                    }
                    else
                        await Task.Delay(2000, procCxt.Cts.Token); // 2秒钟之后，再检查句柄是否获取到了
                }
            }
            catch (TaskCanceledException) {  }
        }

        
        private void StartReceivingPipeMsgLoop(ProcessContext procCtx)
        {
            if (procCtx != null && procCtx.PipeStream != null)
            {
                var ps = procCtx.PipeStream;
                Task.Run(() =>
                {
                    StreamReader sr;
                    try
                    {
                        ps.WaitForConnection();
                        sr = new StreamReader(ps);
                    }
                    catch (Exception) { return; }
                    while (!procCtx.Cts.IsCancellationRequested)
                    {
                        string data = null;
                        try
                        {
                            data = sr.ReadLine();
                        }
                        catch (Exception) { break; }
                        if (!string.IsNullOrEmpty(data))
                        {
                            HandleMessage(data, procCtx);
                        }
                        if (data == null) break;
                    }
                });
            }
        }
        private static void SetNoneWindowStyle(IntPtr hWnd)
        {
            int windowStyle = GetWindowLong(hWnd, GWL_STYLE);
            windowStyle = windowStyle & (~(
                (int)WindowStyles.WS_CAPTION |
                (int)WindowStyles.WS_BORDER |
                (int)WindowStyles.WS_DLGFRAME |
                (int)WindowStyles.WS_HSCROLL |
                (int)WindowStyles.WS_MAXIMIZEBOX |
                (int)WindowStyles.WS_MINIMIZEBOX |
                (int)WindowStyles.WS_OVERLAPPED |
                unchecked((int)WindowStyles.WS_POPUP) |
                (int)WindowStyles.WS_THICKFRAME |
                (int)WindowStyles.WS_TILED |
                (int)WindowStyles.WS_VSCROLL |
                (int)WindowStyles.WS_SYSMENU
                ));
            SetWindowLong(hWnd, GWL_STYLE, windowStyle);
        }
        
        
        /// <summary>
        /// 发送播放命令(way1)
        /// </summary>
        public virtual void SendPlayCommand()
        {
            if (!IsInited) return;
            var pc = _processContextCurr;
            if (pc == null || (pc.HWnd == IntPtr.Zero)) return;
            PostMessage(pc.HWnd, PostMessageDefines.msg_play, System.IntPtr.Zero, System.IntPtr.Zero);


            pc.Timer.Start(); // way2
        }

        /// <summary>
        /// 关闭播放
        /// </summary>
        public void SendCloseCommand()
        {
            if (!IsInited) return;
            var pc = _processContextCurr;
            if (pc == null || (pc.HWnd == IntPtr.Zero)) return;
            PostMessage(pc.HWnd, PostMessageDefines.msg_close, System.IntPtr.Zero, System.IntPtr.Zero);
        }
        /// <summary>
        /// 杀死进程
        /// </summary>
        public virtual void Kill()
        {
            if (IsInited)
                KillInner();
        }
        public void UpdateSize(Size newSize)
        {
            PlayerSize = newSize;
            var pc = _processContextCurr;
            if (IsInited && pc != null && (pc.HWnd != IntPtr.Zero))
            {
                MoveWindow(pc.HWnd, 0, 0, (int)PlayerSize.Width, (int)PlayerSize.Height, true);
            }
        }
        /// <summary>
        /// 添加程序到INetFwMgr
        /// </summary>
        /// <param name="name"></param>
        /// <param name="executablePath"></param>
        protected static void NetFwAddApps(string name, string executablePath)
        {
            _netFwMgr = _netFwMgr ?? (INetFwMgr)Activator.CreateInstance(Type.GetTypeFromProgID("HNetCfg.FwMgr"));
            INetFwProfile fwProfile = _netFwMgr.LocalPolicy.CurrentProfile;
            foreach (INetFwAuthorizedApplication app in fwProfile.AuthorizedApplications)
            {
                if (app.Name == name) return;
            }
            INetFwAuthorizedApplication authorizedApp = (INetFwAuthorizedApplication)Activator.CreateInstance(Type.GetTypeFromProgID("HNetCfg.FwAuthorizedApplication"));
            authorizedApp.Name = name;
            authorizedApp.ProcessImageFileName = executablePath;
            authorizedApp.Enabled = true;
            fwProfile.AuthorizedApplications.Add(authorizedApp);
        }

        private void RegisterProcessEvent(Process process)
        {
            if (process != null)
            {
                process.OutputDataReceived += new DataReceivedEventHandler(Process_OutputDataReceived);
                process.ErrorDataReceived += new DataReceivedEventHandler(Process_ErrorDataReceived);
                process.Exited += new EventHandler(Process_Exited);
            }
        }

        private void UnregisterProcessEvent(Process process)
        {
            if (process != null)
            {
                process.OutputDataReceived -= new DataReceivedEventHandler(Process_OutputDataReceived);
                process.ErrorDataReceived -= new DataReceivedEventHandler(Process_ErrorDataReceived);
                process.Exited -= new EventHandler(Process_Exited);
            }
        }
        private void KillInner(bool bInvokeStoppedEvent = false)
        {
            if (IsInited)
            {
                var pc = _processContextCurr;
                if (pc != null)
                {
                    pc.Cts?.Cancel();
                    try
                    {
                        if (pc.Process != null && (!pc.Process.HasExited))
                        {
                            pc.Process?.Kill();
                        }
                    }
                    catch (Exception) { }
                    

                    pc.Timer.Stop();
                    pc.TimeoutReached -= Process_TimeoutReached;
                    if (pc.PipeStream != null && pc.PipeStream.IsConnected) pc.PipeStream.Disconnect();
                    pc.PipeStream?.Dispose();
                }
                IsPlaying = false;
                if (bInvokeStoppedEvent) Exited?.Invoke(this, EventArgs.Empty);
            }
        }
        private void HandleMessage(string message, ProcessContext processContext)
        {
            bool bHasGotFrame;
            var bSuccess = AnalyzeFrameDataString(message, processContext?.URL ?? string.Empty, out bHasGotFrame);
            if (bSuccess)
            {
                if (bHasGotFrame)
                {  // 获取到画面, 更新获取画面的时间
                    processContext.CountForTimeout = _timeoutSecondsMax;

                    if (IsInited && processContext.FirstFrame)
                    {
                        Playing?.Invoke(this, EventArgs.Empty);
                        processContext.FirstFrame = false;
                    }

                    if (IsInited)
                        GotFrame?.Invoke(this, EventArgs.Empty);
                }
                else
                {  // 丢失画面, 停止重连定时器
                    if (IsPlaying && !processContext.Timer.Enabled) // 如果没有播放，重新开启重连定时器, way1
                    {
                        processContext.CountForTimeout = _timeoutSecondsMax;
                        processContext.Timer.Start();
                    }

                    if (IsInited)
                        LostFrame?.Invoke(this, EventArgs.Empty);
                }
            }
            else
            {
                if (IsPlaying && !processContext.Timer.Enabled) // 如果没有播放，重新开启重连定时器, way1
                {
                    processContext.CountForTimeout = _timeoutSecondsMax;
                    processContext.Timer.Start();
                }
            }
        }
        private void Process_ErrorDataReceived(object sender, DataReceivedEventArgs e)
        {
            var procCxt = _processContextCurr;
            if (procCxt != null && (sender as Process) is Process proc && procCxt.Process == proc)
            {
                HandleMessage(e.Data, procCxt);
            }
        }
        private void Process_OutputDataReceived(object sender, DataReceivedEventArgs e)
        {
            Process_ErrorDataReceived(sender, e);
        }
        private void Process_TimeoutReached(object sender, EventArgs e)
        {
            TimeoutReached?.Invoke(this, e);
        }
        private void Process_Exited(object sender, EventArgs e)
        {
            var process = sender as Process;
            if (process != null)
            {
                UnregisterProcessEvent(process);
                var pc = _processContextCurr;
                if (IsPlaying && pc != null && pc.Process == process && !(pc.Cts?.IsCancellationRequested ?? false))
                {
                    IsPlaying = false;
                    pc.Timer.Close();
                    pc.Cts?.Cancel();
                    Exited?.Invoke(this, EventArgs.Empty);
                    Interlocked.CompareExchange(ref _processContextCurr, null, pc);
                }
            }
        }

    }
    public static class PostMessageDefines
    {
        /// <summary>
        /// 关闭
        /// </summary>
        public const int msg_close = 1031;
        /// <summary>
        /// 播放
        /// </summary>
        public const int msg_play = 1030;

    }
}
