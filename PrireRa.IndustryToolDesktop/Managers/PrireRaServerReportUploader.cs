/*
 * Uploads a copter's live position and status to a remote server over an EhNet connection, as a
 * concrete ReportUploaderBase. The constructor subscribes to the EhNet events and Dispose
 * unsubscribes from them. DoWorkWhenNotVerified waits until there is a connected copter,
 * credentials and a server address. It then starts a login and blocks on an AutoResetEvent, which
 * the login handler sets. The login and disconnect handlers share _loginState, IsConnected and
 * NickName. Each upload action packs the copter's telemetry into a 60-byte frame and sends it.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using PrireRa.Copters;
using GalreRen;
using System.Threading;
using PrireRa.IndustryToolDesktop.Helpers;

namespace PrireRa.IndustryToolDesktop.Managers
{
    public class PrireRaServerReportUploader : ReportUploaderBase
    {
        private EhNet _ehNet = null;
        private EhNet.LoginState _loginState;
        string _nickName;
        /// <summary>
        /// Read once, when the instance is built, from the configuration key PrireRaServerIp
        /// through ConfigHelper.
        /// </summary>
        string ServerIp = ConfigHelper.ReadKeyValue("PrireRaServerIp", "sky-datatx.prirera.mobi");
        /// <summary>
        /// Auto-reset, so each Set in the login handler releases exactly one WaitOne in
        /// DoWorkWhenNotVerified and then clears itself.
        /// </summary>
        readonly AutoResetEvent _loginEvent;

        public string NickName
        {
            get { return _nickName; }
            set { Set(ref _nickName, value); }
        }
        public string UserID { get; set; }
        public string Pwd { get; set; }

        public PrireRaServerReportUploader()
        {
            // AsyncOperationManager.CreateOperation captures the current synchronization context,
            // so the events that EhNet raises through this operation are posted to the context of
            // the thread that constructed the uploader.
            _ehNet = new EhNet(System.ComponentModel.AsyncOperationManager.CreateOperation(null));
            _loginEvent = new AutoResetEvent(false);
            InitForEhNet();
        }

        public override void Dispose()
        {
            base.Dispose();

            ReleaseForEhNet();
        }

        protected async override Task<bool> DoWorkWhenNotVerified()
        {
            // If any precondition is missing, the method pauses one second, which can be cancelled
            // through _ctsUCloud, and then returns true without trying to log in.
            if (Copter == null||!Copter.IsConnected || string.IsNullOrEmpty(Copter.UniqueId) || string.IsNullOrEmpty(UserID)||string.IsNullOrEmpty(Pwd) || string.IsNullOrEmpty(ServerIp))
            {
                await Task.Delay(1000, _ctsUCloud.Token);
            }
            else
            {
                LoginEhNet();
                // Waits at most 20 seconds. On timeout, _loginState keeps whatever value it
                // already had, and IsConnected is computed from that value.
                _loginEvent.WaitOne(20 * 1000);
                IsConnected = _loginState == EhNet.LoginState.Success;
                // Only an explicit Failed state returns false, after a cancellable two-second
                // pause. Any other state that is not Success still returns true.
                if (_loginState == EhNet.LoginState.Failed)
                {
                    await Task.Delay(2 * 1000, _ctsUCloud.Token);
                    return false;
                }
            }
            return true;
        }

        protected async override Task<bool> HandleOneActionItem(UploadAction actionItem)
        {
            try
            {
                // Socket, disposed-object and invalid-operation exceptions from sending become
                // false. Any other exception propagates to the caller.
                SendPosToPrireRaServer();
                return true;
            }
            catch (System.Net.Sockets.SocketException)
            {
                return false;
            }
            catch (ObjectDisposedException)
            {
                return false;
            }
            catch (InvalidOperationException)
            {
                return false;
            }
        }

        private void InitForEhNet()
        {
            _ehNet.CommandArrival += _ehNet_CommandArrival;
            _ehNet.Disconnect += _ehNet_Disconnected;
            _ehNet.DiscoveredOneUser += _ehNet_DiscoveredOneUser;
            _ehNet.Login += _ehNet_LoginStateChanged;
        }

        private void ReleaseForEhNet()
        {
            _ehNet.CommandArrival -= _ehNet_CommandArrival;
            _ehNet.Disconnect -= _ehNet_Disconnected;
            _ehNet.DiscoveredOneUser -= _ehNet_DiscoveredOneUser;
            _ehNet.Login -= _ehNet_LoginStateChanged;
        }

        private void LoginEhNet()
        {
            _ehNet.Start(ServerIp, UserID, Pwd, null);
        }

        private void SendPosToPrireRaServer()
        {
            if (Copter != null)
            {
                // BitConverter writes the multi-byte fields in machine byte order. Bytes 52 to 59
                // are never written and stay zero.
                var datas=new byte[60];
                datas[0] = 0x24;

                #region 发送的全部报文格式
                //数据帧头	            1byte  0x24
                //UserID	            20byte 'EHA-11111'
                //VType                 1byte  1
                //经度	                4byte
                //纬度	                4byte
                //高度	                2byte
                //Roll	                4byte
                //Pitch	                4byte
                //Yaw	                4byte
                //飞行状态	                1byte
                //地速度	            1byte
                //卫星状态	-            1byte
                //当前电池电量	        1byte

                //飞行水平距离(单位：米)	2byte
                //飞行时间(单位：秒)	2byte
                #endregion
                //1~20 UserID
                var byteUserID = System.Text.Encoding.Default.GetBytes(UserID);
                // The UserID bytes start at index 1, after the 0x24 header byte.
                Array.Copy(byteUserID, 0, datas, 1, byteUserID.Length);
                //通常为1
                datas[21] = 1;
                //22~25：经度
                var byteLon = BitConverter.GetBytes((float)Copter.Longitude);
                // Longitude and latitude are narrowed to float, so each takes four bytes.
                Array.Copy(byteLon, 0, datas, 22, byteLon.Length);
                //26~29：纬度
                var byteLat = BitConverter.GetBytes((float)Copter.Latitude);
                Array.Copy(byteLat, 0, datas, 26, byteLat.Length);

                //30~31：高度
                var byteAlt = BitConverter.GetBytes((short)Copter.Altitude);
                // The cast to short truncates the altitude. For example, an altitude of 123.7
                // becomes 123 and is stored in bytes 30 and 31.
                Array.Copy(byteAlt, 0, datas, 30, byteAlt.Length);

                //32~35：Roll
                var byteRoll = BitConverter.GetBytes(Copter.Roll);
                Array.Copy(byteRoll, 0, datas, 32, byteRoll.Length);

                //36~39：Pitch
                var bytePitch = BitConverter.GetBytes(Copter.Pitch);
                Array.Copy(bytePitch, 0, datas, 36, bytePitch.Length);

                //40~43：Yaw
                var byteYaw = BitConverter.GetBytes(Copter.Yaw);
                Array.Copy(byteYaw, 0, datas, 40, byteYaw.Length);

                //44：飞行状态
                if (Copter is CopterImplSharedPart)
                {
                    // Only copters of type CopterImplSharedPart report a mode. For any other
                    // copter, byte 44 stays 0.
                    datas[44] = (byte)(Copter as CopterImplSharedPart).Mode;
                }

                //45：地速度
                datas[45] = (byte)Copter.GroundSpeed;

                //46：卫星状态
                byte sateCount = 0;
                // The satellite count is read from the second receiver when GPSIndexInUsed is 1,
                // and from the first receiver otherwise. If that receiver is absent, the count
                // stays 0. For example, GPSIndexInUsed 1 with a single GPS gives 0.
                if (Copter.GPSIndexInUsed == 1)
                {
                    if (Copter.GPSs.Count >= 2)
                    { sateCount = Copter.GPSs[1].SatCount; }
                }
                else
                {
                    if (Copter.GPSs.Count >= 1)
                    { sateCount = Copter.GPSs[0].SatCount; }
                }
                datas[46] = sateCount;

                //47：电池电量
                datas[47] = Copter.PowerBattery.BatteryPer;            //电池电量

                //48~49：飞行水平距离
                var byteFlightDistance = BitConverter.GetBytes((short)(Copter.FlightDistance2D));
                Array.Copy(byteFlightDistance, 0, datas, 48, byteFlightDistance.Length);

                //50~51：飞行时间
                var byteFlightTimeSpan = BitConverter.GetBytes((short)(Copter.FlightTimeSpan.TotalSeconds));
                // Casting to short truncates the elapsed time. For example, 90.8 seconds becomes
                // 90.
                Array.Copy(byteFlightTimeSpan, 0, datas, 50, byteFlightTimeSpan.Length);

                //52~59：预留

                _ehNet.SendBuffer(datas);
            }
        }

        private void _ehNet_LoginStateChanged(EhNet.LoginState loginState)
        {
            // The state is stored and the nickname is updated before Set, so the waiting thread
            // sees both when it wakes.
            _loginState = loginState;

            if (_loginState == EhNet.LoginState.Success)
            {
                this.NickName = _ehNet.MyNick;
            }

            _loginEvent.Set();
        }

        private void _ehNet_Disconnected(EhNet e)
        {
            // A disconnect marks the login as failed and clears IsConnected and NickName.
            _loginState = EhNet.LoginState.Failed;
            IsConnected = false;
            NickName = null;
        }

        /// <summary>
        /// The handler is empty, so incoming commands are ignored.
        /// </summary>
        private void _ehNet_CommandArrival(string friendID, string msg)
        {
        }

        /// <summary>
        /// The handler is empty, so discovered users are ignored.
        /// </summary>
        private void _ehNet_DiscoveredOneUser(EhNet.UserProperty userProperty)
        {
        }

    }
}
