/*
 * Starts a device named on the command line and reports receive progress as console lines. Do
 * parses the arguments into the BootContext map, takes the device URL from the first configured
 * key with a non-empty value, and lets the subclass start the device. On success it starts a
 * one-second timer and, unless the subclass opted out, blocks in a hidden modal root form. That
 * form's Load handler opens the sized, titled window that receives Win32 messages, and closing
 * that window closes the root form, ending Do.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace PrireRa.ImageControl
{
    /// <summary>
    ///     工作者进程启动设备的基础类
    /// </summary>
    public abstract class WorkerBase
    {
        /// <summary>
        /// Placeholder 0 takes the milliseconds since the first received buffer, and placeholder 1
        /// takes the kilobytes gathered since the previous line.
        /// </summary>
        protected const string ConsoleStrFormat = "{0} M - V:  0.001 fd= 60 aq= 0KB vq= {1}KB sq= 0B f= 0 / 0";
        /// <summary>
        ///     本进程的启动参数
        /// </summary>
        protected readonly BootContext context;
        /// <summary>
        /// Time of the last printed line; it starts at DateTime.MinValue, so the first buffer
        /// always prints.
        /// </summary>
        private DateTime _timePreFrame;
        protected readonly System.Timers.Timer _timer;
        /// <summary>
        /// Space-separated keys; each is a candidate device URL key and, in SetParams, a prefix
        /// that routes matching bare tokens to that key.
        /// </summary>
        protected readonly string ImageUrlPrefix;
        private uint _receivedBufferCount;
        /// <summary>
        /// Null until the first buffer arrives; the timer stays silent before then.
        /// </summary>
        private DateTime? _timeStart;
        protected ReceiveWinMsgForm _rootWinForm;
        protected int _maxEnumValueOfWIN32_WndMessage;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public WorkerBase(string imageUrlPrefix)
        {
            this.context = new BootContext();
            this._timer = new System.Timers.Timer();
            this.ImageUrlPrefix = imageUrlPrefix;
            this._maxEnumValueOfWIN32_WndMessage = ProtocolContact.GetMaxValueOfWIN32WndMessage();
        }

        /// <summary>
        ///     本工作进程的启动入口方法
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void Do(string[] args)
        {
            List<string> unKnownParamNames;
            this.SetParams(args, this.context.ArgValues, out unKnownParamNames);
            if (unKnownParamNames != null && unKnownParamNames.Any())
            {
                foreach (string key in unKnownParamNames)
                {
                    Console.WriteLine("\"" + key + "\"");
                }
            }

            // Keys are tried in list order, stopping at the first with a non-empty value; if none
            // qualifies, devUrl ends null or empty and nothing starts. For keys "a b" with only b
            // given, b's value is used.
            string devUrl = null;
            foreach (string imageUrlItem in this.ImageUrlPrefix.Split(' '))
            {
                if (this.context.ArgValues.TryGetValue(imageUrlItem.Trim(), out devUrl) && !string.IsNullOrEmpty(devUrl))
                {
                    break;
                }
            }
            // OnInitingDevice may clear this when the device needs no window.
            bool bCreateWinForm = true;
            if (!string.IsNullOrEmpty(devUrl) && this.OnInitingDevice(devUrl, ref bCreateWinForm))
            {
                this._timer.Interval = 1000;
                this._timer.Elapsed += this.Timer_Elapsed;
                this._timer.Start();

                if (bCreateWinForm)
                {
                    // The root form stays off-screen, transparent and minimized; it only hosts the
                    // modal loop and creates the real window on Load.
                    this._rootWinForm = new ReceiveWinMsgForm
                    {
                        BackColor = Color.Black,
                        FormBorderStyle = FormBorderStyle.None,
                        ControlBox = false,
                        Left = -500,
                        Top = -500,
                        ShowInTaskbar = false,
                    };
                    this._rootWinForm.Visible = false;   //初始化时不可见
                    this._rootWinForm.Opacity = 0;   //初始化时不可见
                    this._rootWinForm.WindowState = FormWindowState.Minimized;
                    //创建一个隐藏的窗口，用于接收消息
                    this._rootWinForm.Load += this.RootWinForm_Load;
                    // Blocks until WinForm_FormClosing closes the root form, so Do returns only
                    // after the message window shuts.
                    this._rootWinForm.ShowDialog();
                }
            }
        }


        /// <summary>
        ///     当设备启动
        /// </summary>
        /// <param name="url">设备的url地址</param>
        /// <param name="bCreateWinForm">是否需要窗口。比如在后端操作图像buffer的话就不需要窗口</param>
        /// <returns>true:启动成功 false:启动失败</returns>
        protected abstract bool OnInitingDevice(string url, ref bool bCreateWinForm);

        /// <summary>
        ///     关联窗口的收到win32消息。窗口是没有边框大小的，用于获取最终操作系统推送的消息
        /// </summary>
        protected abstract void WinForm_ReceivedWndMsg(object sender, WnProcEventArgs e);

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void RaiseGotStream(uint bufferSize)
        {
            this.RaiseGotStream(bufferSize, str => Console.WriteLine(str));
        }
        /// <summary>
        ///     收到图像数据
        /// </summary>
        /// <param name="bufferSize">图像数据的长度</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void RaiseGotStream(uint bufferSize, Action<string> action)
        {
            if (!this._timeStart.HasValue)
            {
                this._timeStart = DateTime.Now;
            }
            // At most one line is printed per 500 ms: a later buffer prints the total gathered
            // before it, then restarts the total at its own size. Example: 2048 and 1000 bytes
            // arrive within the window, then a third buffer comes after 500 ms; the line shows 2
            // KB (3048 / 1024, integer division).
            if ((DateTime.Now - this._timePreFrame).TotalMilliseconds >= 500)
            {
                this._timePreFrame = DateTime.Now;
                string str = string.Format(ConsoleStrFormat, (int)(DateTime.Now - this._timeStart.Value).TotalMilliseconds, this._receivedBufferCount / 1024);
                if (action != null)
                {
                    action(str);
                }
                this._receivedBufferCount = bufferSize;
            }
            else
            {
                this._receivedBufferCount += bufferSize;

            }
        }
        /// <summary>
        ///     解析启动进程的命令行参数
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetParams(string[] args, Dictionary<string, string> map, out List<string> unKnownParamNames)
        {
            string key = null;
            unKnownParamNames = null;
            // Prefix matching compares against the lowercased token, so only lowercase entries can
            // match.
            string[] knownParamNames = this.ImageUrlPrefix.Split(' ');
            try
            {
                for (int i = 0; i < args.Length; i++)
                {
                    string str = args[i];
                    if (string.IsNullOrEmpty(str))
                    {
                        continue;
                    }
                    // A dash token names a key and stores null for it, replacing any earlier
                    // value, so a flag without a value is present but null.
                    if (str.StartsWith("-")) //以杠开头表示参数名
                    {
                        key = str.Substring(1, str.Length - 1);
                        map[key] = null;
                    }
                    else
                    {
                        foreach (var knownParamName in knownParamNames)
                        {
                            // A bare token beginning with a known prefix is stored whole under
                            // that prefix and ends the current key.
                            if (str.ToLower().StartsWith((knownParamName)))
                            {
                                map[knownParamName] = str;
                                key = null;
                            }
                        }
                        // Other bare tokens join the current key's value with single spaces: "-t
                        // My Title dev1" with prefix "dev" gives t = "My Title" and dev = "dev1".
                        // A non-matching bare token before any dash key is dropped.
                        if (!string.IsNullOrEmpty(key))
                        {
                            string preValue;
                            if (map.TryGetValue(key, out preValue))
                            {
                                map[key] = ((preValue ?? string.Empty) + " " + (str ?? string.Empty)).Trim();
                            }
                            else
                            {
                                map[key] = str;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure stops parsing at that token, keeps the entries already stored, and
                // writes the message and stack trace to a file in the application base directory.
                File.WriteAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "parameter error.log.txt"), ex.Message + ex.StackTrace);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void PrintParams(Dictionary<string, string> map)
        {
            Console.WriteLine("参数表:");
            foreach (var pair in map)
            {
                Console.WriteLine(pair.Key + "=" + (pair.Value ?? string.Empty));
            }
        }
        /// <summary>
        ///     按照命令行给予的窗口宽和高启动协议
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void SetWindowSizeIfNeed(Dictionary<string, string> map, Form form)
        {
            string strWindowWidth;
            int iWindowWidth;
            // Width comes from "-x" and height from "-y"; a missing, valueless or non-integer
            // value leaves that dimension unchanged.
            if (map.TryGetValue("x", out strWindowWidth) && strWindowWidth != null && int.TryParse(strWindowWidth, out iWindowWidth))
            {
                form.Width = iWindowWidth;
            }
            string strWindowHeight;
            int iWindowHeight;
            if (map.TryGetValue("y", out strWindowHeight) && strWindowHeight != null && int.TryParse(strWindowHeight, out iWindowHeight))
            {
                form.Height = iWindowHeight;
            }
            // Setting the top-left corner to the primary screen's width and height puts the window
            // past its bottom-right edge, overriding the Left and Top set at creation.
            if (this.OutOfPositionWhenStartWindow)
            {
                form.StartPosition = FormStartPosition.Manual;
                form.Location = new Point(Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height);
            }
        }
        /// <summary>
        ///     按照命令行给予的窗口Title来启动
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void SetWindowTitleIfNeed(Dictionary<string, string> map, Form form)
        {
            string strWindowName;
            if (map.TryGetValue(ProtocolContact.BasicArgumentDefines.WindowName, out strWindowName))
            {
                // A title flag without a value yields an empty title.
                form.Text = strWindowName ?? string.Empty;
            }
        }

        /// <summary>
        ///     本工作进程的windows窗体
        /// </summary> 
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RootWinForm_Load(object sender, EventArgs e)
        {
            Form form = sender as Form;
            if (form != null)
            {
                // Unsubscribes first so the message window is created only once.
                form.Load -= this.RootWinForm_Load;
            }
            ReceiveWinMsgForm winForm = new ReceiveWinMsgForm
            {
                BackColor = Color.Black,
                FormBorderStyle = FormBorderStyle.None,
                ControlBox = false,
                Left = this.OutOfPositionWhenStartWindow ? -500 : 0,
                Top = this.OutOfPositionWhenStartWindow ? -500 : 0,

                ShowInTaskbar = false,
            };

            this.SetWindowSizeIfNeed(this.context.ArgValues, winForm);
            this.SetWindowTitleIfNeed(this.context.ArgValues, winForm);

            winForm.FormClosing += this.WinForm_FormClosing;
            winForm.ReceivedWndMsg += this.WinForm_ReceivedWndMsg;
            winForm.Load += this.WinForm_Load;
            this.context.WinForm = winForm;
            // Shown modeless, so it runs on the message loop of the root form's ShowDialog.
            winForm.Show();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void WinForm_Load(object sender, EventArgs e)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void WinForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Detaches the handlers added in RootWinForm_Load, then closes the root form, ending
            // the ShowDialog call in Do.
            ReceiveWinMsgForm winForm = sender as ReceiveWinMsgForm;
            if (winForm != null)
            {
                winForm.FormClosing -= this.WinForm_FormClosing;
                winForm.ReceivedWndMsg -= this.WinForm_ReceivedWndMsg;
                winForm.Load -= this.WinForm_Load;
            }
            this._rootWinForm?.Close();
        }

        /// <summary>
        ///     当周期检测发现本进程超过2秒没有接受构造父进程的图像时。会以字符格式化的方式打印当前的接受图像的帧率，方便父进程记录图像帧率
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Runs every second once started. A 0 KB line prints when buffers have begun and no
            // line has printed for over two seconds, meaning no buffer for at least 1.5 s; it
            // repeats each second while idle.
            if ((DateTime.Now - this._timePreFrame).TotalMilliseconds > 2000 && this._timeStart.HasValue)
            {
                Console.WriteLine(string.Format(ConsoleStrFormat, (int)(DateTime.Now - this._timeStart.Value).TotalMilliseconds, 0));
            }
        }

        /// <summary>
        /// true=启动时窗口放在屏幕可见区域之外
        /// false=窗口位于左上角(0,0)
        /// </summary>
        public bool OutOfPositionWhenStartWindow { get; set; }
    }
}
