/*
 * Wraps an external infrared player process: commands go out as posted window messages, and the
 * text lines the process writes back become typed events. Each command method posts a message to
 * the current process context's window handle, but only after that context exists and its handle
 * is non-zero; otherwise the call does nothing. Replies do not come back through these calls. They
 * arrive later as output lines passed to AnalyzeFrameDataString, which tries four reply parsers in
 * turn, raises the matching event, and hands any unmatched line to the base class's frame parsing.
 * AddArguments builds the player command line for "infrared" URLs and leaves other schemes to the
 * base class.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using PrireRa.ImageControl;
using static PrireRa.ImageControl.ProtocolContact;
using log4net;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    /// <summary>
    /// 红外相机播放宿主包装器
    /// </summary>
    class InfraredCameraPlayerHost : WorkerPlayerHost
    {
        // 红外播放程序 (013) 输出的操作结果行的开头
        private const string RESULT_BEGIN_RECORDING = "ReplyStartRecording";
        /// <summary>
        /// Each constant is compared, exactly and case-sensitively, with the first token of a
        /// two-token output line such as "ReplyStopRecording 1".
        /// </summary>
        private const string RESULT_END_RECORDING = "ReplyStopRecording";
        private const string RESULT_TAKE_PIC = "ReplyTakePic";

        /// <summary>
        /// 响应获取指定像素点温度的事件参数
        /// </summary>
        public class GotPointTempEventArgs
        {
            /// <summary>
            /// 构造函数
            /// </summary>
            /// <param name="x"></param>
            /// <param name="y"></param>
            /// <param name="temp"></param>
            public GotPointTempEventArgs(int x, int y, float temp)
            {
                // Values are only assigned here, and the protected setters keep subscribers from
                // changing what a handler receives.
                this.X = x;
                this.Y = y;
                this.Temp = temp;
            }
            /// <summary>
            /// X坐标
            /// </summary>
            public int X { get; protected set; }
            /// <summary>
            /// Y坐标
            /// </summary>
            public int Y { get; protected set; }
            /// <summary>
            /// 该像素点的实时温度
            /// </summary>
            public float Temp { get; protected set; }
        }

        /// <summary>
        /// 接收到获得最高温度事件参数类
        /// </summary>
        public class GotTempStateEventArgs
        {
            /// <summary>
            /// 最高温度
            /// </summary>
            public float MaxTemp { get; set; }
            /// <summary>
            /// 最低温度
            /// </summary>
            public float MinTemp { get; set; }
            /// <summary>
            /// 平均温度
            /// </summary>
            public float AvgTemp { get; set; }
            /// <summary>
            /// 最低温度点坐标X
            /// </summary>
            public Int32 OffsetX_MinTemp { get; set; }
            /// <summary>
            /// 最低温度点坐标Y
            /// </summary>
            public Int32 OffsetY_MinTemp { get; set; }
            /// <summary>
            /// 最高温度点坐标X
            /// </summary>
            public Int32 OffsetX_MaxTemp { get; set; }
            /// <summary>
            /// 最高温度点坐标Y
            /// </summary>
            public Int32 OffsetY_MaxTemp { get; set; }
        }

        /// <summary>
        /// 命令响应处理状况事件参数类
        /// </summary>
        public class ReportedOperationResultEventArgs
        {
            /// <summary>
            /// 命令代码
            /// </summary>
            public WIN32_WndMessage_Ex Command { get; set; }

            /// <summary>
            /// 是否正常处理
            /// </summary>
            public bool IsSucceeded { get; set; }
        }

        /// <summary>
        /// 接收到彩条命令执行情况时的事件参数类
        /// </summary>
        public class ReportedColorIDAndRecordingStatusEventArgs
        {
            /// <summary>
            /// 彩条对应的ID
            /// </summary>
            public Int32 ColorbarID { get; set; }
            /// <summary>
            /// 是否在录制状态
            /// </summary>
            public bool IsRecording { get; set; }
        }

        /// <summary>
        /// Message IDs posted to the player window sit at fixed offsets above WM_USER.
        /// ReportedOperationResultEventArgs.Command reuses the same values to say which command a
        /// reply answers.
        /// </summary>
        public enum WIN32_WndMessage_Ex
        {
            /// <summary>
            /// 通知相机设置彩条ID
            /// </summary>
            SetColorBoardID = (int)WIN32_WndMessage.WM_USER + 0x8,
            /// <summary>
            /// 获得温度状态数据
            /// </summary>
            GetTempState = (int)WIN32_WndMessage.WM_USER + 0x9,
            /// <summary>
            /// 开启录制
            /// </summary>
            StartRecording = (int)WIN32_WndMessage.WM_USER + 0xA,
            /// <summary>
            /// 关闭录制
            /// </summary>
            StopRecording = (int)WIN32_WndMessage.WM_USER + 0xB,
            /// <summary>
            /// 拍照
            /// </summary>
            TakePic = (int)WIN32_WndMessage.WM_USER + 0xC,
        }

        /// <summary>
        /// 获得某点温度时事件
        /// </summary>
        public event EventHandler<GotPointTempEventArgs> GotPointTemp;
        /// <summary>
        /// 接收到获得镜头中最大及最小温度事件
        /// </summary>
        public event EventHandler<GotTempStateEventArgs> GotTempState;
        /// <summary>
        /// 接收到报告彩条命令执行情况的事件
        /// </summary>
        public event EventHandler<ReportedColorIDAndRecordingStatusEventArgs> ReportedColorIDAndRecordingStatus;
        /// <summary>
        /// 接收到报告镜头操作结果
        /// </summary>
        public event EventHandler<ReportedOperationResultEventArgs> ReportedCameraOperation;

        /// <summary>
        /// 停止放大
        /// </summary>
        public override void StopZoomIn()
        {
        }

        /// <summary>
        /// 停止缩小
        /// </summary>
        public override void StopZoomOut()
        {
        }

        /// <summary>
        /// 开始放大
        /// </summary>
        public override void ZoomIn()
        {
        }

        /// <summary>
        /// 开始缩小
        /// </summary>
        public override void ZoomOut()
        {
        }

        /// <summary>
        /// 切换彩条模式
        /// </summary>
        /// <param name="colorID"></param>
        public void ChangeColorID(int colorID)
        {
            // Before the player process has started, or while its window handle is still zero, the
            // request is dropped silently and no reply event will follow.
            if (_processContextCurr != null && _processContextCurr.HWnd != IntPtr.Zero)
            {
                // The colour bar ID travels in wParam and lParam is unused; for example, colorID 3
                // posts SetColorBoardID with wParam 3.
                PostMessage(_processContextCurr.HWnd, (int)WIN32_WndMessage_Ex.SetColorBoardID, (IntPtr)colorID, IntPtr.Zero);
            }
        }

        /// <summary>
        /// 获得最高及最低温度状态
        /// </summary>
        public void GetTempState()
        {
            // The answer arrives later as a "ReplyTempState" output line, which raises
            // GotTempState.
            if (_processContextCurr != null && _processContextCurr.HWnd != IntPtr.Zero)
            {
                PostMessage(_processContextCurr.HWnd, (int)WIN32_WndMessage_Ex.GetTempState, IntPtr.Zero, IntPtr.Zero);
            }
        }

        /// <summary>
        /// 开始录制
        /// </summary>
        public void StartRecordingToSD()
        {
            // Success or failure is reported later by a "ReplyStartRecording" line, which raises
            // ReportedCameraOperation with Command StartRecording.
            if (_processContextCurr != null && _processContextCurr.HWnd != IntPtr.Zero)
            {
                PostMessage(_processContextCurr.HWnd, (int)WIN32_WndMessage_Ex.StartRecording, IntPtr.Zero, IntPtr.Zero);
            }
        }

        /// <summary>
        /// 结束录制
        /// </summary>
        public void StopRecordingToSD()
        {
            // The result comes back as a "ReplyStopRecording" line, which raises
            // ReportedCameraOperation with Command StopRecording.
            if (_processContextCurr != null && _processContextCurr.HWnd != IntPtr.Zero)
            {
                PostMessage(_processContextCurr.HWnd, (int)WIN32_WndMessage_Ex.StopRecording, IntPtr.Zero, IntPtr.Zero);
            }
        }

        /// <summary>
        /// 拍照
        /// </summary>
        public void TakePicToSD()
        {
            // The outcome arrives as a "ReplyTakePic" line, which raises ReportedCameraOperation
            // with Command TakePic.
            if (_processContextCurr != null && _processContextCurr.HWnd != IntPtr.Zero)
            {
                PostMessage(_processContextCurr.HWnd, (int)WIN32_WndMessage_Ex.TakePic, IntPtr.Zero, IntPtr.Zero);
            }
        }

        /// <summary>
        /// 为url添加播放程序专用的参数，统一的命令行格式如下：
        /// (viewer程序全名)| (取帧方式)| (期望窗口名称)|(父进程句柄16进制)|(渲染模式)|(帧率)|(资源URL) 
        /// </summary>
        /// <param name="url"></param>
        /// <param name="desiredWinName"></param>
        /// <param name="parenthWnd"></param>
        /// <returns></returns>
        protected override string AddArguments(string url, string desiredWinName, nint parenthWnd)
        {
            // new Uri throws on a malformed or relative URL; the catch below turns that, or any
            // other failure, into an empty command line.
            try
            {
                Uri u = new Uri(url);
                // Lower-casing the scheme makes the test case-insensitive.
                if (u.Scheme.ToLower() == "infrared")
                {
                    // Fields are joined by the base class splitter S in this order: "player
                    // path"S"window name"S"parent handle"S SHARED S"NoVstab"S"url". Every field
                    // except SHARED is wrapped in double quotes, and the parent handle uses the
                    // default nint formatting.
                    var strCmd = string.Format("\"{0}\"{2}\"{1}\"{2}\"{5}\"{2}{3}{2}\"{4}\"{2}\"{6}\"",
                        PrireRa.IndustryTool.Client.View.Browser.VpcAxControl.DefaultMplayer2Fullname,
                        desiredWinName,
                        ProcessPlayHostBase.DefaultArgumentsSplitter,
                        "SHARED",
                        "NoVstab",
                        parenthWnd,
                        url);
                    return strCmd;
                }
                else
                {
                    // Other schemes get the generic command line built by WorkerPlayerHost.
                    return base.AddArguments(url, desiredWinName, parenthWnd);
                }
            }
            catch (Exception)
            {
                // Callers must treat an empty string as meaning no command line could be built.
                return string.Empty;
            }
        }

        /// <summary>
        /// 解析播放程序输出数据
        /// </summary>
        /// <param name="content"></param>
        /// <param name="url"></param>
        /// <param name="bHasGotFrame"></param>
        /// <returns></returns>
        protected override bool AnalyzeFrameDataString(string content, string url, out bool bHasGotFrame)
        {
            // The out value is set first so that every early return, including each recognised
            // reply, reports that no frame was obtained.
            bHasGotFrame = false;

            // Null or empty output lines are consumed without raising an event and never reach the
            // base parser.
            if (!string.IsNullOrEmpty(content))
            {
                //解析是否是点温
                int x, y;
                float temp;
                // The reply parsers run in a fixed order: point temperature, temperature state,
                // camera operation result, then colour bar and recording status. The first one
                // that matches raises its event and returns false, so the line is never treated as
                // frame data.
                if (TryParseAsGotPointTemp(content, out x, out y, out temp))
                {
                    // With no subscribers the null-conditional call does nothing, but the line is
                    // still consumed here.
                    GotPointTemp?.Invoke(this, new GotPointTempEventArgs(x, y, temp));
                    return false;
                }

                //解析是否是温度状态
                GotTempStateEventArgs tempStateArgs;
                if (TryParseAsTempState(content, out tempStateArgs))
                {
                    GotTempState?.Invoke(this, tempStateArgs);
                    return false;
                }

                // Any two-token line reaches this parser. It only matches when the first token is
                // one of the three RESULT_ constants, so other two-token lines fall through to the
                // next check.
                ReportedOperationResultEventArgs opResultEventArgs;
                if (TryParseAsReplyCameraOperation(content, out opResultEventArgs))
                {
                    ReportedCameraOperation?.Invoke(this, opResultEventArgs);
                    return false;
                }

                // Colour bar and recording status lines are checked last among the replies; a line
                // that matches nothing goes on to the base class frame parsing.
                ReportedColorIDAndRecordingStatusEventArgs recStatusEA;
                if (TryParseAsReportColorIDAndRecordingStatus(content, out recStatusEA))
                {
                    ReportedColorIDAndRecordingStatus?.Invoke(this, recStatusEA);
                    return false;
                }

                //解析是否获得当前帧对象
                return base.AnalyzeFrameDataString(content, url, out bHasGotFrame);
            }

            // Reached only for null or empty content.
            return false;
        }

        /// <summary>
        /// 解析是否是获得了帧对象
        /// </summary>
        /// <param name="content"></param>
        /// <param name="bHasGotFrame"></param>
        /// <returns></returns>
        private bool TryParseAsGotFrame(string content, out bool bHasGotFrame)
        {
            // Splits the line on '=' and needs at least four pieces. Piece 1 must end in 'x' and
            // piece 3 must end in 'y'. For example, "a=123x=b=2y" gives a handle of 123 and a
            // stream count of 2, so it returns true with bHasGotFrame true.
            bHasGotFrame = false;
            string[] s = content.Split(new char[] { '=' });
            if (s.Length > 3)
            {
                if (s[1].EndsWith("x"))
                {
                    int winhandle;
                    // The parsed handle is discarded; this parse only checks that piece 1 is
                    // numeric once the 'x' is removed.
                    if (!int.TryParse(s[1].Replace("x", string.Empty), out winhandle))
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }

                if (s[3].EndsWith("y"))
                {
                    int streamCount;
                    // Both 'x' and 'y' are stripped before parsing, so "2y" yields 2, while a
                    // non-numeric piece such as "ay" makes the whole line unrecognised.
                    if (!int.TryParse(s[3].Replace("x", string.Empty).Replace("y", string.Empty), out streamCount))
                    {
                        return false;
                    }

                    // A well-formed line with a count of 0, such as "...=0y", still returns true
                    // but reports that no frame was obtained.
                    if (streamCount > 0)
                    {
                        bHasGotFrame = true;
                    }

                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 尝试解析是否是获得温度数据报文
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        private bool TryParseAsGotPointTemp(string content, out int x, out int y, out float temp)
        {
            // The outs get defaults so a false result still leaves them assigned; the TryParse
            // calls below also overwrite them on failure.
            x = y = 0;
            temp = 0;
            //解析是否是点温
            if (!string.IsNullOrEmpty(content) && content.StartsWith("ReplyPointTemp "))
            {
                // The split is on single spaces, so doubled spaces create empty tokens and make
                // parsing fail. For example, "ReplyPointTemp 120 80 36.5" gives x=120, y=80 and
                // temp=36.5, and any tokens after the fourth are ignored.
                string[] ar = content.Split(new char[] { ' ' });
                if (ar.Length >= 4 &&
                    int.TryParse(ar[1], out x) &&
                    int.TryParse(ar[2], out y) &&
                    float.TryParse(ar[3], out temp))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 尝试解析是否是温度状态数据报文
        /// </summary>
        /// <param name="content"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        private bool TryParseAsTempState(string content, out GotTempStateEventArgs e)
        {
            // e stays null on every false return, so callers must check the result before using
            // it.
            e = null;

            //解析是否是温度状态报文
            if (!string.IsNullOrEmpty(content) && content.StartsWith("ReplyTempState "))
            {
                // Seven values after the tag are required, and extra tokens are ignored. The line
                // lists the maximum point's coordinates before the minimum point's, which is the
                // reverse of how the event argument properties are declared.
                string[] ar = content.Split(new char[] { ' ' });
                //transport= 33.2 26.9 29.9 284 143 27 78
                if (ar.Length >= 8)
                {
                    // index starts at 1 to skip the "ReplyTempState" tag and then advances through
                    // max, min, avg, max X, max Y, min X and min Y.
                    int index = 1;
                    float maxTemp;
                    if (float.TryParse(ar[index++], out maxTemp))
                    {
                        float minTemp;
                        if (float.TryParse(ar[index++], out minTemp))
                        {
                            float avgTemp;
                            if (float.TryParse(ar[index++], out avgTemp))
                            {
                                Int32 offsetX_maxTemp;
                                if (Int32.TryParse(ar[index++], out offsetX_maxTemp))
                                {
                                    Int32 offsetY_maxTemp;
                                    if (Int32.TryParse(ar[index++], out offsetY_maxTemp))
                                    {
                                        Int32 offsetX_minTemp;
                                        if (Int32.TryParse(ar[index++], out offsetX_minTemp))
                                        {
                                            Int32 offsetY_MinTemp;
                                            if (Int32.TryParse(ar[index++], out offsetY_MinTemp))
                                            {
                                                // Traced with "ReplyTempState 33.2 26.9 29.9 284 143
                                                // 27 78": MaxTemp 33.2, MinTemp 26.9, AvgTemp 29.9,
                                                // maximum at (284,143) and minimum at (27,78). A
                                                // failed parse at any step leaves e null and returns
                                                // false.
                                                e = new GotTempStateEventArgs()
                                                {
                                                    MaxTemp = maxTemp,
                                                    MinTemp = minTemp,
                                                    AvgTemp = avgTemp,
                                                    OffsetX_MaxTemp = offsetX_maxTemp,
                                                    OffsetY_MaxTemp = offsetY_maxTemp,
                                                    OffsetX_MinTemp = offsetX_minTemp,
                                                    OffsetY_MinTemp = offsetY_MinTemp
                                                };
                                                return true;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// 尝试解析是否是相机操作报文
        /// </summary>
        /// <param name="content"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        private bool TryParseAsReplyCameraOperation(string content, out ReportedOperationResultEventArgs e)
        {
            e = null;
            bool bRet = false;
            // Unlike the other parsers, this one has no prefix check, so every non-empty line is
            // split and its first token compared with the result constants.
            if (!string.IsNullOrEmpty(content))
            {
                string[] ar = content.Split(new char[] { ' ' });
                // Exactly two tokens are required, so a trailing space or any extra value makes
                // the line unrecognised here.
                if (ar.Length == 2)
                {
                    bool bSucceed = false;
                    int result;
                    // Only the value 1 counts as success. "0", any other number, or a non-number
                    // is still reported, with IsSucceeded false.
                    if (int.TryParse(ar[1], out result) && result == 1)
                    {
                        bSucceed = true;
                    }

                    // A first token that matches none of the cases leaves bRet false and e null,
                    // so AnalyzeFrameDataString moves on to the next parser.
                    switch (ar[0])
                    {
                        case RESULT_BEGIN_RECORDING:
                            e = new ReportedOperationResultEventArgs()
                            {
                                Command = WIN32_WndMessage_Ex.StartRecording,
                                IsSucceeded = bSucceed
                            };
                            bRet = true;
                            break;
                        case RESULT_END_RECORDING:
                            e = new ReportedOperationResultEventArgs()
                            {
                                Command = WIN32_WndMessage_Ex.StopRecording,
                                IsSucceeded = bSucceed
                            };
                            bRet = true;
                            break;
                        case RESULT_TAKE_PIC:
                            e = new ReportedOperationResultEventArgs()
                            {
                                Command = WIN32_WndMessage_Ex.TakePic,
                                IsSucceeded = bSucceed
                            };
                            bRet = true;
                            break;
                    }
                }
            }

            return bRet;
        }

        /// <summary>
        /// 尝试解析是否是彩条和录制状态报文
        /// </summary>
        /// <param name="content"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        private bool TryParseAsReportColorIDAndRecordingStatus(string content, out ReportedColorIDAndRecordingStatusEventArgs e)
        {
            e = null;
            
            //解析是否是彩条和录制状态报文
            if (!string.IsNullOrEmpty(content) && content.StartsWith("ReportColorIDAndRecordingStatus "))
            {
                string[] ar = content.Split(new char[] { ' ' });
                int colorId, recording;
                // Both numbers must parse and any tokens beyond the third are ignored. For
                // example, "ReportColorIDAndRecordingStatus 4 1" gives ColorbarID 4 with
                // IsRecording true.
                if (ar.Length >= 3 && int.TryParse(ar[1], out colorId) && int.TryParse(ar[2], out recording))
                {
                    e = new ReportedColorIDAndRecordingStatusEventArgs()
                    {
                        ColorbarID = colorId,
                        IsRecording = (recording == 1)
                    };
                    return true;
                }
            }

            return false;
        }
    }
}
