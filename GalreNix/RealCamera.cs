/*
 * Drives a network camera through the native SDK: Open parses the URL, logs in, takes a player
 * port bound to the window and starts real play, and the SDK's stream callback feeds each chunk
 * into that player and raises GotStream. Devices are cached per host:port key, and the same key
 * string goes to the native side as the callback's user pointer so the callback can find its
 * device. SDK setup and teardown are process-wide, tracked by the static refCount and
 * isInitedIPAXC, while _selectedDevice is the device that zoom, capture and record act on. Before
 * a successful Open those calls do nothing or return 0 or false.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace GalreNix
{
    public class RealCamera : CameraBase
    {
        /// <summary>
        /// Keyed by the URL's host and port joined with a colon; an entry is added before the first
        /// login attempt and kept after Close, so a later Open for the same key reuses it.
        /// </summary>
        private ConcurrentDictionary<string, IPACDevice> Devices { get; } = new ConcurrentDictionary<string, IPACDevice>();

        private static bool isInitedIPAXC = false;

        public enum SDCardStatus
        {
            None,
            Inserted,
            Loaded,
            InsertedAndLoaded
        }

        public class SDInfo
        {
            public SDCardStatus Status { get; set; }
            public byte PercentInUsed { get; set; }
            public UInt16 Capacity { get; set; }
        }


        private enum IPACResult
        {
            Succeeded = 0,
            FailedToLogin,
            FailedToPlay,
            HasOpened,
            FailedToApplyChannel,
        }

        /// <summary>
        /// Incremented by each constructor and decremented by each Dispose; SDK cleanup runs only
        /// when it reaches zero.
        /// </summary>
        private static int refCount = 0;
        /// <summary>
        /// Marks ports 1 to 100 free; CloseDevice_Inner sets an entry back to true only when the
        /// freed player port is one of those keys.
        /// </summary>
        private readonly Dictionary<int,bool> _channelFreeMap = new Dictionary<int, bool>();
        /// <summary>
        /// Held in a field so the delegate given to native RealPlay stays reachable for as long as
        /// the stream runs.
        /// </summary>
        private readonly IPACDevNetSDK.STREAM_CALLBACK _streamCallBack;
        private readonly bool bPreviewBlock = false;
        private IPACDevice _selectedDevice;
        private string _targetURL;
        private bool _isMainStream;
        /// <summary>
        /// -1 in ChannelPort means no player port is held, a RealHandle of 0 or less means not
        /// playing, and a UserID of 0 means not logged in.
        /// </summary>
        class IPACDevice
        {
            public int ChannelPort { get; set; } = -1;
            public int RealHandle { get; set; }
            public int UserID { get; set; }
            public string Ip { get; set; }
            public string Key { get; set; }
            public IPACDevNetSDK.IPAC_DEV_SEARCH SearchStruct { get; set; }
        }

        #region Constructors and Destructors
        public RealCamera()
        {
            _streamCallBack = OnStreamCallBack;
            refCount++;
            // Only the first instance, or the first after a full cleanup, initializes the SDK and
            // the player.
            if (!isInitedIPAXC)
            {
                bool b = IPACDevNetSDK.IPAC_DEV_Init();
                int b1 = IPACPlayer.IPAC_PLAYER_Init();
                isInitedIPAXC = true;
            }
            for (int i = 1; i <= 100; i++)
            {
                _channelFreeMap[i] = true;
            }
        }

        /// <summary>
        /// On .NET Framework this attribute lets the catch below receive corrupted-state
        /// exceptions, such as access violations, raised by the native cleanup calls.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        public override void Dispose()
        {
            if (refCount > 0)
            {
                refCount--;
            }
            // With two instances, the first Dispose takes refCount from 2 to 1 and skips cleanup;
            // the second takes it to 0 and cleans up, and clearing the flag lets a later
            // constructor initialize again.
            if (refCount == 0 && isInitedIPAXC)
            {
                isInitedIPAXC = false;

                try
                {
                    IPACDevNetSDK.IPAC_DEV_Cleanup();//关闭Dvr设备连接；释放所分配的资源
                    IPACPlayer.IPAC_PLAYER_Cleanup();//关闭播放器，回收资源
                }
                catch(System.Exception)
                {
                }
            }
        }
        #endregion


        #region Public methods

        /// <summary>
        /// Captures from the player port rather than the network handle; returns 0 when no device
        /// is selected.
        /// </summary>
        public override int CapturePic(string filename) {
            if (_selectedDevice!=null)
            {
                return IPACPlayer.IPAC_PLAYER_CaptureOnePicture(_selectedDevice.ChannelPort, filename);
            }
            return 0;
        }

        public bool StartRecord(string filename)
        {
            if (_selectedDevice!=null)
            {
                return IPACDevNetSDK.IPAC_DEV_StartRecord(_selectedDevice.RealHandle, filename);
            }
            return false;
        }

        public bool StopRecord()
        {
            if (_selectedDevice != null)
            {
                return IPACDevNetSDK.IPAC_DEV_StopRecord(_selectedDevice.RealHandle);

            }
            return false;
        }

        /// <summary>
        /// Path segments choose stream and video port: "/2/8300" picks the sub stream with port
        /// 8300, "/" or "/1" keeps the main stream with 8200, and a second segment that is not a
        /// positive short, such as "0", "70000" or "8300?x", falls back to 8200.
        /// </summary>
        public override bool  Open(string url, Form hWnd, string user, string pwd)
        {
            bool ret = false;
            try
            {
                _targetURL = url;
                short port = 8200;
                Uri actUri = new Uri(_targetURL);
                if (actUri.PathAndQuery.StartsWith("/"))
                {
                    string[] strs = actUri.PathAndQuery.Substring(1).Split('/');
                    if (strs.Length >= 1 && strs[0] == "2")
                    {
                        _isMainStream = false;
                    }
                    else
                    {
                        _isMainStream = true;
                    }
                    if (strs.Length >= 2 && (!(short.TryParse(strs[1], out port) && port > 0)))
                    {
                        port = 8200;
                    }
                }
                else
                {
                    _isMainStream = true;
                }
                // For a scheme with no default port and none in the URL, Uri.Port is -1, which
                // then appears in the key and becomes the login port.
                string key = $"{actUri.Host}:{actUri.Port}";
                IPACDevice outObj;
                if (Devices.TryGetValue(key, out outObj) && outObj != null)
                {

                    // For a cached device that is still playing, OpenDevice_Inner returns
                    // HasOpened and Open returns false.
                    var ret1 = OpenDevice_Inner(outObj, hWnd.Handle, user, pwd, port);
                    if (ret1 == IPACResult.Succeeded)
                    {
                        _selectedDevice = outObj;
                        ret = true;
                    }

                }
                else
                {
                    outObj = new IPACDevice
                    {
                        Key = key,
                        ChannelPort = -1,
                        Ip = actUri.Host,
                        SearchStruct = new IPACDevNetSDK.IPAC_DEV_SEARCH
                        {
                            dPort = (short)actUri.Port,
                        }
                    };
                    // Added before the login attempt, so the entry remains even when login or play
                    // fails.
                    Devices.TryAdd(outObj.Key, outObj);

                    var ret1 = OpenDevice_Inner(outObj, hWnd.Handle, user, pwd, port);
                    if (ret1 == IPACResult.Succeeded)
                    {
                        _selectedDevice = outObj;
                        ret = true;
                    }
                   
                    // Set whether or not the open succeeded, so a later Close still runs teardown
                    // on this device.
                    _selectedDevice = outObj;
                   
                }
            }
            catch (ArgumentException)
            {
                // Reached for a malformed URL or a null one, which raises ArgumentNullException;
                // Close releases the previously selected device and Open returns false.
                Close();
            }
            catch (UriFormatException)
            {
                Close();
            }
            return ret;
        }

        public override void  Close()
        {
            if (_selectedDevice != null)
            {
                // Releases the SDK and player resources but leaves the device in Devices for
                // reuse.
                CloseDevice_Inner(_selectedDevice);
                _selectedDevice = null;
            }
           
        }


        public override void  ZoomIn()
        {
            if (_selectedDevice != null)
            {
                // dwStop 0 starts zooming at speed 5; it continues until StopZoomIn sends the same
                // command with dwStop 1.
                IPACDevNetSDK.IPAC_DEV_PTZControlWithSpeed_Other(
                        _selectedDevice.UserID, IPACDevNetSDK.PTZCommand.ZOOM_IN, 0, 5);
            }
        }
        public override void ZoomOut()
        {
            if (_selectedDevice != null)
            {
                IPACDevNetSDK.IPAC_DEV_PTZControlWithSpeed_Other(
                  _selectedDevice.UserID, IPACDevNetSDK.PTZCommand.ZOOM_OUT, 0, 5);
            }
        }

        public override void StopZoomIn()
        {
            if (_selectedDevice != null)
            {
                IPACDevNetSDK.IPAC_DEV_PTZControlWithSpeed_Other(
                     _selectedDevice.UserID, IPACDevNetSDK.PTZCommand.ZOOM_IN, 1, 5);
            }
        }
        public override void StopZoomOut()
        {
            if (_selectedDevice != null)
            {
                IPACDevNetSDK.IPAC_DEV_PTZControlWithSpeed_Other(
            _selectedDevice.UserID, IPACDevNetSDK.PTZCommand.ZOOM_OUT, 1, 5);
            }
        }


        #endregion

        #region Private methods


        /// <summary>
        /// Returns HasOpened without any calls when the device is null or already has a positive
        /// real-play handle. Otherwise it logs in, takes a player port for the window unless one is
        /// still held, and starts real play; if play fails it logs out and frees the port so the
        /// next Open starts cleanly.
        /// </summary>
        private IPACResult OpenDevice_Inner(IPACDevice device, IntPtr hWnd,string user,string psd, short videoPort = 8200)
        {
            if (device != null && device.RealHandle <= 0)//Dvr IP Scanned, Start to use SDK
            {
                device.UserID = IPACDevNetSDK.IPAC_DEV_Login(device.Ip,
                    device.SearchStruct.dPort, user,
                    psd, true);
                if (device.UserID == 0)//登录失败
                {
                    return IPACResult.FailedToLogin;
                }
                else
                {
                    if (device.ChannelPort == -1)
                    {
                        // The returned port is what OnStreamCallBack feeds, CapturePic reads and
                        // CloseDevice_Inner frees.
                        device.ChannelPort = IPACPlayer.IPAC_PLAYER_GetPort(device.ChannelPort, hWnd);

                        IPACPlayer.IPAC_PLAYER_Play(device.ChannelPort);
                    }

                    // No window is passed here: the window went to the player port, and frames
                    // reach it through OnStreamCallBack.
                    IPACDevNetSDK.IPAC_DEV_CLIENTINFO info = new IPACDevNetSDK.IPAC_DEV_CLIENTINFO
                    {
                        hPlayWnd = IntPtr.Zero,
                        lChannel = _isMainStream ? 1 : 2,
                        lLinkMode = 0,
                        nVideoPort = videoPort,
                        sMultiCastIP = null
                    };
                    // An unmanaged ANSI copy of the key, which OnStreamCallBack reads back on
                    // every chunk, so it has to stay allocated while the stream runs.
                    var ipPtr = Marshal.StringToHGlobalAnsi(device.Key);
                    device.RealHandle = IPACDevNetSDK.IPAC_DEV_RealPlay(device.UserID,
                        ref info, _streamCallBack, ipPtr, bPreviewBlock);
                    
                    if (device.RealHandle <= 0)
                    {
                        IPACDevNetSDK.IPAC_DEV_Logout(device.UserID);
                        IPACPlayer.IPAC_PLAYER_FreePort(device.ChannelPort);
                        device.ChannelPort = -1;
                        return IPACResult.FailedToPlay;
                    }
                  
                    return IPACResult.Succeeded;
                }

            }
            else
            {
                return IPACResult.HasOpened;
            }
        }

        /// <summary>
        /// Stops the network stream, then logs out, then stops and frees the player port the
        /// callback writes to; each step resets its field, so a second call skips steps already
        /// done.
        /// </summary>
        private void CloseDevice_Inner(IPACDevice device)
        {
            if (device != null)
            {
                if (device.RealHandle > 0)
                {
                    IPACDevNetSDK.IPAC_DEV_StopRealPlay(device.RealHandle);
                    device.RealHandle = 0;//防止再次关闭
                }
                if (device.UserID > 0)
                {
                    IPACDevNetSDK.IPAC_DEV_Logout(device.UserID);
                    device.UserID = 0;
                }

                if (device.ChannelPort >= 0)//动态端口分配，关闭
                {

                    IPACPlayer.IPAC_PLAYER_Stop(device.ChannelPort);
                    IPACPlayer.IPAC_PLAYER_FreePort(device.ChannelPort);

                    if (_channelFreeMap.ContainsKey(device.ChannelPort))
                    {
                        _channelFreeMap[device.ChannelPort] = true;
                    }
                    device.ChannelPort = -1;
                }
            }
        }

        /// <summary>
        /// Looks up the device named by pUser, feeds the chunk into its player port and raises
        /// GotStream with the chunk size; chunks whose key is empty or not in Devices are dropped,
        /// and true is returned either way.
        /// </summary>
        private bool OnStreamCallBack(int realHandle, UInt32 dwDataType, IntPtr pBuffer, UInt32 dwBufSize, IntPtr pUser)
        {
            string ip = Marshal.PtrToStringAnsi(pUser);
            if (!string.IsNullOrEmpty(ip))
            {
                IPACDevice outVal;
                if (Devices.TryGetValue(ip,out outVal) && outVal!=null)
                {
                    IPACPlayer.IPAC_PLAYER_InputData(outVal.ChannelPort, pBuffer, dwBufSize);
                    RaiseGotStreamEvent(new GotDataEventArgs(dwBufSize));
                }
            }
            return true;
        }
        #endregion
    }
}
