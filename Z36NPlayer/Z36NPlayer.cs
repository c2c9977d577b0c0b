using PrireRa.ImageControl;
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using static Z36NPlayer.GsfPlayInterop;
using static Z36NPlayer.NetLibInterop;

namespace Z36NPlayer
{
    class Program
    {
        static void Main(string[] args)
        {
            var bQuit = false;
            if (args.Length == 0)
            {
                args = "-window_title PRIRERA.ProcessPlayer -x 640 -y 480 z36n://192.168.43.15".Split(' ');
                bQuit = true;
            }

            var work = new Work { OutOfPositionWhenStartWindow = !bQuit };
            work.Do(args);
        }
    }

    class Work : WorkerBase
    {
        private string _url;

        private uint _playID = 0;  //控制播放的句柄

        private IntPtr _connPtr = IntPtr.Zero; //设备连接句柄

        private IntPtr previewID = IntPtr.Zero;

        private readonly ManualResetEvent _loginSignal = new ManualResetEvent(false);

        private const int RESULT_OK = 0;

        private DateTime _timeGotFrameReport;

        public Work() : base("z36n") { }

        #region 回调定义

        private NET_DEV_EventCallback _eventCallBack;

        private DRAW_FUN_CALLBACK _videoPreviewDrawCallback; //视频预览画面绘制回调

        private NET_DEV_ConnStatusCallback _connStatusCallback; //设备连接状态回调

        private NET_DEV_PreviewDataCallback _previewPlayDataCallback;//实时视频数据回调

        private NET_DEV_PreviewStatusCallback _previewStatusCallback; //预览状态状态回调

        private NET_DEV_GetDeviceCapabilitiesCallback _getDeviceCapabilitiesCallback;//获取设备能力集回调

        /// <summary>
        /// 初始化设备
        /// </summary>
        protected override bool OnInitingDevice(string url, ref bool bCreateWinForm)
        {
            _url = url;
            _eventCallBack = OnDeviceEvent;
            _connStatusCallback = OnConnStatusChanged;
            _previewPlayDataCallback = OnPreviewPlayDataCallback;
            _videoPreviewDrawCallback = OnVideoPreviewDrawCallback;
            _previewStatusCallback = OnPreviewStatusCallback;
            _getDeviceCapabilitiesCallback = GetDeviceCapabilitiesCallback;

            bCreateWinForm = true;
            return true;
        }

        private void Open(Form winForm)
        {
            if (winForm != null)
            {
                var uiContext = SynchronizationContext.Current;
                var hWnd = winForm.Handle;
                var uri = new Uri(_url);
                var param = new NET_DEV_ConnParam
                {
                    AutoReconnect = false,
                    EventDesired = true,
                    TimeOut = 5,
                    EventCallback = _eventCallBack,
                    hWnd = hWnd,   //窗口句柄，用于消息接收
                    Message = (uint)ProtocolContact.WIN32_WndMessage.WM_USER + 625,
                    StatusCallback = _connStatusCallback,
                    bIsP2PDevice = false,
                    UserParam = IntPtr.Zero,
                    NetDevProtolType = NET_DEV_PROTOL_TYPE.NET_DEV_PROTOL_ME,
                };
                param.IpAddr.IpV4 = uri.Host;
                param.Port = 8080;
                param.UserName = "admin"; //连接设备用户名,z36n设备的用户名没有作用，随便填
                param.PassWord = "12345"; //连接设备密码,z36n设备的密码没有作用，随便填

                Task.Run(async () =>
                {
                    int r1;
                    bool r2;
                    try
                    {
                        r1 = GsfPlayInitPlayLib();
                        r2 = NET_CU_INIT();
                    }
                    catch (BadImageFormatException)
                    {
                        Console.WriteLine("BadImageFormatException");
                        await Task.Delay(2000);
                        uiContext.Send(ee => winForm.Close(), null);
                        return;
                    }

                    r2 = NET_CU_LOGIN(ref param, ref _connPtr);

                    if (!_loginSignal.WaitOne(8000))
                    {
                        uiContext.Send(ee => winForm.Close(), null);
                        return;
                    }
                    await Task.Delay(500);

                    r2 = SetSystemTime();

                    _playID = GsfPlayCreatePlayInstance(2);
                    r1 = GsfPlaySetPlayWnd(_playID, hWnd);
                    if (r1 == RESULT_OK)
                    {
                        r1 = GsfPlayStartPlay(_playID);
                        if (r1 == RESULT_OK)
                        {
                            //启动实时监视
                            var proviewParam = new NET_DEV_PreviewParam
                            {
                                Channel = 0,
                                StreamType = 1,
                                Content = 0,
                                Protol = 0,
                                AutoReconnect = true,
                                UserParam = (IntPtr)3, // user data in callback
                                DataCallback = _previewPlayDataCallback,
                                hWnd = IntPtr.Zero,
                                Message = 0,
                                StatusCallback = _previewStatusCallback,
                            };
                            if (NET_CU_START_PREVIEW(_connPtr, ref proviewParam, ref previewID))
                            {
                                r1 = GsfPlayRegisterDrawFun(_playID, _videoPreviewDrawCallback, hWnd);
                                if (r1 != RESULT_OK)
                                {
                                    uiContext.Send(ee => winForm.Close(), null);
                                }
                            }
                        }
                    }
                });
            }
        }

        /// <summary>
        /// 设置系统时间
        /// </summary>
        /// <returns></returns>
        private bool SetSystemTime()
        {
            var Time = DateTime.Now;
            NET_DEV_TIME_EX netTime = new NET_DEV_TIME_EX
            {
                Year = (short)Time.Year,
                Month = (byte)Time.Month,
                Date = (byte)Time.Day,
                Hour = (byte)Time.Hour,
                Minute = (byte)Time.Minute,
                Second = (byte)Time.Second,
                Day = (byte)Time.DayOfWeek,    // 星期
                Zone = 8   // 时区
            };
            IntPtr ptSet = System.Runtime.InteropServices.Marshal.AllocHGlobal(System.Runtime.InteropServices.Marshal.SizeOf(netTime));
            System.Runtime.InteropServices.Marshal.StructureToPtr(netTime, ptSet, true);
            NET_DEV_SetParamParam setParam = new NET_DEV_SetParamParam
            {
                Channel = 0,
                ParamID = 3, // 系统时间参数项
                InBuffer = ptSet,
                InBufferSize = (uint)System.Runtime.InteropServices.Marshal.SizeOf(netTime),
                TimeOut = 5,
            };
            var result = NET_CU_SET_PARAM(_connPtr, ref setParam);
            System.Runtime.InteropServices.Marshal.FreeHGlobal(ptSet);
            return result;
        }

        private void GetDeviceStatus()
        {
            var queryParam = new NET_DEV_QueryDeviceStateParam
            {
                TimeOut = 5,
                UserParam = (IntPtr)123,
            };

            int queryRspLength = System.Runtime.InteropServices.Marshal.SizeOf(typeof(NET_DEV_STATE_QUERY_RSP));
            //分配内存用来保存设备状态信息
            IntPtr rspPtr = System.Runtime.InteropServices.Marshal.AllocHGlobal(queryRspLength);
            //填写设备状态查询请求，请求当前设备时间
            queryParam.Req = new NET_DEV_STATE_QUERY_REQ
            {
                StateType = 6
            };
            queryParam.IntptrForNET_DEV_STATE_QUERY_RSP = rspPtr;
            queryParam.OutBufferSize = (uint)queryRspLength;
            NET_CU_DEVICE_STATES(_connPtr, ref queryParam);

            NET_DEV_STATE_QUERY_RSP rsp = System.Runtime.InteropServices.Marshal.PtrToStructure<NET_DEV_STATE_QUERY_RSP>(rspPtr);
            System.Runtime.InteropServices.Marshal.FreeHGlobal(rspPtr);

        }

        protected override void WinForm_Load(object sender, EventArgs e)
        {
            var winForm = sender as Form;
            if (winForm != null)
            {
                Open(winForm);
            }
        }

        protected override void WinForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            base.WinForm_FormClosing(this, e);

            Console.WriteLine("Z36N WinForm_FormClosing");
        }

        protected override void WinForm_ReceivedWndMsg(object sender, WnProcEventArgs e)
        {
        }


        /// <summary>
        /// 设备事件回调
        /// </summary>
        private void OnDeviceEvent(ref NET_DEV_ALARM_ITEM report, IntPtr userParam)
        {
        }

        /// <summary>
        /// 设备连接状态回调
        /// </summary>
        private void OnConnStatusChanged(short code, IntPtr hWnd, uint msg, IntPtr userParam)
        {
            NET_DEV_CALLBACK_MSG_CODE mesCode = (NET_DEV_CALLBACK_MSG_CODE)code;
            switch (mesCode)
            {
                case NET_DEV_CALLBACK_MSG_CODE.NET_DEV_CB_LOGIN_OK:
                    {
                        NET_DEV_GetServicePort getServicePort = new NET_DEV_GetServicePort
                        {
                            Callback = null,
                            UserParam = IntPtr.Zero,
                        };
                        NET_CU_GET_DEV_SERVICE_PORT(_connPtr, ref getServicePort);

                        NET_DEV_GetDeviceCapabilities getCapabilities = new NET_DEV_GetDeviceCapabilities
                        {
                            UserParam = (IntPtr)3,
                            Callback = _getDeviceCapabilitiesCallback,
                        };
                        NET_CU_GET_DEV_CAPABILITIES(_connPtr, ref getCapabilities);

                        _loginSignal.Set();
                    }
                    break;
            }

#if DEBUG
            Debug.WriteLine(mesCode);
#endif
        }

        /// <summary>
        /// 实时视频数据回调
        /// </summary>
        private void OnPreviewPlayDataCallback(ref NET_DEV_MEDIA_FRAME inFrame, IntPtr userParam)
        {
            if (inFrame.Hdr.Type != (byte)NET_DEV_MEDIA_FRAMETYPE.NET_DEV_MEDIA_FRAME_TYPE_A)
            {
                var gsfHdrSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(GsfFrameHead));
                var bytes = new Byte[4096 * 128];

                bool bRet = NetDevFrame2GsfFrame(ref inFrame, bytes, bytes.Length);
                if (bRet)
                {
                    GsfPlayInputNetFrame(_playID, bytes, gsfHdrSize + inFrame.Hdr.Size);
                }

                if ((DateTime.Now - _timeGotFrameReport).TotalMilliseconds > 1000)
                {
                    _timeGotFrameReport = DateTime.Now;
                    base.RaiseGotStream((uint)inFrame.Hdr.Size);
                }
            }
        }

        /// <summary>
        /// 视频预览画面绘制回调函数
        /// </summary>
        private void OnVideoPreviewDrawCallback(IntPtr hDC, int width, int height, IntPtr pUser)
        {
        }

        private void OnPreviewStatusCallback(short Code, IntPtr hWnd, uint Msg, IntPtr UserParam)
        {
            var mesCode = (NET_DEV_CALLBACK_MSG_CODE)Code;
            Debug.WriteLine(mesCode);
        }


        private void GetDeviceCapabilitiesCallback(ref NET_DEV_CAPABILITIES Capabilities, IntPtr UserParam)
        {
            Debug.WriteLine($"Video Channels={Capabilities.EncChnCount}");
        }

        #endregion
    }
}
