using System;
using System.Runtime.InteropServices;

namespace Z36NPlayer
{
    public class NetLibInterop
    {
        #region NetLib dll相关设置

        private const string DllName = "NetLib.dll";

        [DllImport(NetLibInterop.DllName, EntryPoint = "NET_CU_INIT")]
        public static extern bool NET_CU_INIT();

        [DllImport(DllName, EntryPoint = "NET_CU_RELEASE")]
        public static extern void NET_CU_RELEASE();
        #endregion

        #region 网络搜索接口
        /// <summary>
        /// 设备名称的最大长度
        /// </summary>
        public const int NET_DEV_DEVICE_NAME_LEN = 32;

        /// <summary>
        /// 设备型号名称最大长度
        /// </summary>
        public const int NET_DEV_SADP_ID_LEN = 64;

        /// <summary>
        /// 设备版本信息的最大长度
        /// </summary>
        public const int NET_DEV_VERSION_LEN = 32;

        /// <summary>
        /// 序列号最大长度
        /// </summary>
        public const int NET_DEV_SERIAL_NO_LEN = 32;

        /// <summary>
        /// 设备支持的最大网卡数
        /// </summary>
        public const int NET_DEV_MAX_ETH_NICS = 2;

        /// <summary>
        /// IPV4地址最大长度
        /// </summary>
        public const int NET_DEV_IPV4_ADDR_LEN = 16;

        /// <summary>
        /// IPV6地址最大长度
        /// </summary>
        public const int NET_DEV_IPV6_ADDR_LEN = 48;

        /// <summary>
        /// mac地址最大长度
        /// </summary>
        public const int NET_DEV_MAC_ADDR_LEN = 20;

        /// <summary>
        /// 用户名占用存储最大长度
        /// </summary>
        public const int NET_DEV_USERNAME_LEN = 32;

        /// <summary>
        /// 密码占用存储最大长度
        /// </summary>
        public const int NET_DEV_PASSWORD_LEN = 16;

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class NET_DEV_SADPINFO
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = NET_DEV_SADP_ID_LEN)]
            public string SadpID;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = NET_DEV_DEVICE_NAME_LEN)]
            public string DevName;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = NET_DEV_VERSION_LEN)]
            public string SoftwareVer;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = NET_DEV_VERSION_LEN)]
            public string HardwareVer;

            /// <summary>
            /// 设备序列号
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = NET_DEV_SERIAL_NO_LEN)]
            public string SerialNo;

            public Int16 ProtolType;

            public byte DevType;

            public byte EncChnCount;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string ProductName;

            public NET_DEV_ETHCFG EthCfg;

            /// <summary>
            /// WIFI网络配置
            /// </summary>
            public NET_DEV_WIFINIC WifiNIC;

            public NET_DEV_SERVICECFG ServiceCfg;
        }


        /// <summary>
        /// 设备搜索回调
        /// </summary>
        /// <param name="SadpInfo">设备信息</param>
        /// <param name="UserParam">用户参数</param>
        public delegate bool NET_DEV_SearchDevCallback(NET_DEV_SADPINFO SadpInfo, IntPtr UserParam);

        /// <summary>
        /// 设备搜索接口参数
        /// </summary>
        public struct NET_DEV_SearchDevParam
        {
            /// <summary>
            /// 协议类型 0-ME, 1-ONVIF
            /// </summary>
            public uint ProtolType;

            /// <summary>
            /// 用户参数 透传回回调函数
            /// </summary>
            public IntPtr UserParam;

            /// <summary>
            /// 是否使用多播功能 true - 多播, false - 广播
            /// </summary>
            public bool bUseMultiCastOnly;

            /// <summary>
            /// 设备搜索回调函数 当回调函数返回true时，继续搜索，返回false时，直接退出后续搜索
            /// </summary>
            public NET_DEV_SearchDevCallback Callback;
        }

        [DllImport(DllName, EntryPoint = "NET_CU_SEARCH_DEV")]
        public static extern void NET_CU_SEARCH_DEV(ref NET_DEV_SearchDevParam Param);

        /// <summary>
        /// 停止搜索
        /// </summary>
        [DllImport(DllName, EntryPoint = "NET_CU_STOP_SEARCH")]
        public static extern void NET_CU_STOP_SEARCH();


        #endregion

        #region 网络传输数据段接口
        /// <summary>
        /// NAL参数
        /// </summary>
        public struct NAL
        {
            /// <summary>
            /// NAL起始位置
            /// </summary>
            public int NalOffset;

            /// <summary>
            /// NAL大小
            /// </summary>
            public int NalSize;
        }

        /// <summary>
        /// 报警输入信道数
        /// </summary>
        private const int NET_DEV_MAX_ALARM_IN_NUM = 16;

        /// <summary>
        /// 报警输出信道数
        /// </summary>
        private const int NET_DEV_MAX_ALARM_OUT_NUM = 16;

        /// <summary>
        /// 最大的通道数
        /// </summary>
        private const int NET_DEV_MAX_CHANN_NUM = 36;

        /// <summary>
        /// 数据帧类型
        /// </summary>
        public enum NET_DEV_MEDIA_FRAMETYPE
        {
            NET_DEV_MEDIA_FRAME_TYPE_I = 1, //I帧/IDR帧
            NET_DEV_MEDIA_FRAME_TYPE_P = 2, //P帧
            NET_DEV_MEDIA_FRAME_TYPE_B = 3, //B帧
            NET_DEV_MEDIA_FRAME_TYPE_A = 4, //音频帧
            NET_DEV_MEDIA_FRAME_TYPE_M = 5, //元数据

            NET_DEV_MEDIA_FRAME_TYPE_EXT = 254, //扩展帧类型
            NET_DEV_MEDIA_FRAME_TYPE_EOF = 255, //码流结束
        };

        /// <summary>
        /// 数据帧元素类型
        /// </summary>
        public enum NET_DEV_MEDIA_ENCODETYPE
        {
            NET_DEV_MEDIA_ENC_TYPE_H264 = 0, //H264
            NET_DEV_MEDIA_ENC_TYPE_MPEG4 = 1, //MPEG4
            NET_DEV_MEDIA_ENC_TYPE_G711A = 2, //G711A
            NET_DEV_MEDIA_ENC_TYPE_G711U = 3, //G711U
            NET_DEV_MEDIA_ENC_TYPE_JPEG = 4, //JPEG
            NET_DEV_MEDIA_ENC_TYPE_METADATA = 5, //元数据
            NET_DEV_MEDIA_ENC_TYPE_H265 = 6, //H265
        };

        /// <summary>
        /// 数据帧头
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct NET_DEV_MEDIA_FRAMEHEADER
        {
            public short No; //帧序列号

            /// <summary>
            /// 编码类型
            /// </summary>
            public short EncodeType;

            /// <summary>
            /// 时间戳
            /// </summary>
            public int Timestamp;

            /// <summary>
            /// 帧类型 
            /// </summary>
            public byte Type;

            /// <summary>
            /// 参考帧标识
            /// </summary>
            public byte RefIdc;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]

            /// <summary>
            /// 保留
            /// </summary>
            public byte[] Res;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4 + 4)]
            /// <summary>
            /// 视频时分比特 or 元数据类型
            /// </summary>
            public byte[] VideoOrMeta;
            /// <summary>
            /// 数据大小
            /// </summary>
            public int Size;
        };

        /// <summary>
        /// 数据帧
        /// </summary>
        public struct NET_DEV_MEDIA_FRAME
        {
            /// <summary>
            /// 帧数据头
            /// </summary>
            public NET_DEV_MEDIA_FRAMEHEADER Hdr;

            /// <summary>
            /// 数据指针
            /// </summary>
            public IntPtr Data;

            /// <summary>
            /// 帧的分解段描述
            /// </summary>
            public IntPtr NalDesc;
        };

        /// <summary>
        /// 数据帧元信息类型
        /// </summary>
        public enum NET_DEV_META_FRAMETYPE
        {
            /// <summary>
            /// ivs 周界报警描述
            /// </summary>
            NET_DEV_META_FRAME_IVS_PEA = 1,

            /// <summary>
            /// ivs 客流统计描述
            /// </summary>
            NET_DEV_META_FRAME_IVS_CPC = 2,

            /// <summary>
            /// AGW 物理i/o描述
            /// </summary>
            NET_DEV_META_FRAME_AGW_DATA = 16
        };

        public const int PLAY_NETSTREAM_TYPE = 2;

        #endregion

        #region 网络连接接口

        /// <summary>
        /// 连接状态消息ID
        /// </summary>
        public const int WM_CONNECTION_MESSAGE = 1649;

        /// <summary>
        /// 设备状态回调状态码定义
        /// </summary>
        public enum NET_DEV_CALLBACK_MSG_CODE
        {
            // 内部状态数据，客户端无须关心的状态值
            NET_DEV_CB_CONN_START = 0, //开始连接到设备
            NET_DEV_CB_CONN_OK = 1, //连接建立
            NET_DEV_CB_CONN_FAIL = 2, //连接无法建立
            NET_DEV_CB_CONN_CLOSED = 3, //连接已经关闭

            NET_DEV_VV_P2P_SERVER_OFFLINE = 4, //云加速服务器离线
            NET_DEV_VV_P2P_DEVICE_OFFLINE = 5, //设备离线
            NET_DEV_VV_P2P_ADD_PORT_FAIL = 6, //p2p上设备端口映射失败
            NET_DEV_VV_P2P_PORT_STATUS_ERROR = 7, //p2p端口异常
            NET_DEV_VV_P2P_WAIT_ADD_PORT = 10, //等待设备进行端口映射

            //登录信息
            NET_DEV_CB_LOGIN_REQ = 100, //登录请求
            NET_DEV_CB_LOGIN_OK = 101, //登入成功
            NET_DEV_CB_LOGIN_LOGINED = 102, //已经登陆
            NET_DEV_CB_LOGIN_NAME_ERR = 103, //用户不存在
            NET_DEV_CB_LOGIN_PWD_ERR = 104, //密码错误
            NET_DEV_CB_LOGIN_FAIL = 105, //登入失败（其他原因）
            NET_DEV_CB_LOGIN_RIGHT_ERR = 106, //账户无权限
            NET_DEV_CB_LOGIN_IP_FILTER = 107, //登陆IP已经被禁用
            NET_DEV_CB_GET_CAPABILITIES = 108, //获取设备能力集

            //预览信息
            NET_DEV_CB_PREVIEW_WAIT_LOGIN = 200, //预览请求 发送到设备端
            NET_DEV_CB_PREVIEW_OPEN_ST = 201, //打开码流
            NET_DEV_CB_PREVIEW_OPEN_ST_OK = 202, //码流打开成功
            NET_DEV_CB_PREVIEW_OPEN_ST_FAIL = 203, //打开码流失败
            NET_DEV_CB_PREVIEW_ST_CLOSED = 204, //码流传输关闭
            NET_DEV_CB_PREVIEW_DEV_OFFLINE = 205, //设备下线
            NET_DEV_CB_PREVIEW_DEV_ONLINE = 206, //设备重新上线
            NET_DEV_CB_PREVIEW_CLOSE_VIDEO = 207, //关闭视频，只接收纯音频
            NET_DEV_CB_PREVIEW_ST_ERROR = 208, //码流传输错误

            //录像回放信息
            //录像下载信息
            NET_DEV_CB_REC_DOWNLOAD_CLOSED = 290, //录像下载结束
            NET_DEV_CB_REC_DOWNLOAD_OK = 291, //录像下载完成
            NET_DEV_CB_REC_DOWNLOAD_NO_FILE = 292, //无下载的文件
            NET_DEV_CB_REC_DOWNLOAD_FAIL = 293, //录像下载失败
            NET_DEV_CB_REC_DOWNLOAD_STOR_FAIL = 294, //存储文件失败
            NET_DEV_CB_REC_DOWNLOAD_PERCENT = 295, //录像下载进度

            //录像播放信息, NET_DEV_CB_CONN
            NET_DEV_CB_REC_PLAY_CLOSED = 300, //录像回放关闭
            NET_DEV_CB_REC_PLAY_NO_DATA = 301, //无回放数据
            NET_DEV_CB_REC_PLAY_WAIT_LOGIN = 302, //录像回放请求 发送到设备端
            NET_DEV_CB_REC_PLAY_OPEN_ST = 303, //打开码流
            NET_DEV_CB_REC_PLAY_OPEN_ST_OK = 304, //码流打开成功
            NET_DEV_CB_REC_PLAY_OPEN_ST_FAIL = 305, //打开码流失败

            // //语音对讲信息 NET_DEV_CB_CONN
            NET_DEV_CB_TALK_CLOSED = 350, //语音对讲关闭

            //设备升级信息
            NET_DEV_CB_UPGRADE_CLOSED = 390, //升级结束
            NET_DEV_CB_UPGRADE_OK = 391, //升级成功
            NET_DEV_CB_UPGRADE_READ_FILE_FAIL = 392, //读取升级文件失败
            NET_DEV_CB_UPGRADE_INVALID_FILE = 393, //无效的升级文件
            NET_DEV_CB_UPGRADE_PERCENT = 394, //升级进度
            NET_DEV_CB_UPGRADE_VER_ERR = 395, //升级版本错误
            NET_DEV_CB_UPGRADE_BUSY = 396, //设备正在升级
            NET_DEV_CB_UPGRADE_VER_SAME = 397, //相同的版本
        };

        /// <summary>
        /// 设备协议类型
        /// </summary>
        public enum NET_DEV_PROTOL_TYPE
        {
            NET_DEV_PROTOL_ME = 0,
            NET_DEV_PROTOL_ONVIF = 1,
            NET_DEV_PROTOL_GB28181 = 2,
            NET_DEV_PROTOL_ZSYH = 3,
            NET_DEV_PROTOL_HXHT = 4,
            NET_DEV_PROTOL_HW = 5,
            NET_DEV_PROTOL_IST_NVR = 6,
            NET_DEV_PROTOL_IST_PF = 7,
            NET_DEV_PROTOL_HH = 8,
            NET_DEV_PROTOL_GOOLINK = 9,
            NET_DEV_PROTOL_BUTT = 10
        };

        /// <summary>
        /// 设备连接状态回调函数
        /// </summary>
        /// <param name="Code">状态码</param>
        /// <param name="hWnd">窗体句柄</param>
        /// <param name="Msg">消息ID</param>
        /// <param name="UserParam">用户参数 透传返回</param>
        public delegate void NET_DEV_ConnStatusCallback(Int16 Code, IntPtr hWnd, uint Msg, IntPtr UserParam);

        /// <summary>
        /// 连接设备数据结构
        /// </summary>
        public struct NET_DEV_ConnParam
        {
            /// <summary>
            /// 设备Ip地址
            /// </summary>
            public NET_DEV_IPADDR IpAddr;

            /// <summary>
            /// 端口
            /// </summary>
            public Int16 Port;

            /// <summary>
            /// 连接设备用户名
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = NET_DEV_USERNAME_LEN)]
            public string UserName;

            /// <summary>
            /// 连接用户密码
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = NET_DEV_PASSWORD_LEN)]
            public string PassWord;

            /// <summary>
            /// 是否自动重连
            /// </summary>
            public bool AutoReconnect;

            /// <summary>
            /// 无码流时，是否仍然获取设备端主动上报消息
            /// </summary>
            public bool EventDesired;

            /// <summary>
            /// 超时时间 单位为秒 默认为8s 最小值为2s，最大值为30s
            /// </summary>
            public UInt32 TimeOut;

            /// <summary>
            /// 是否为P2P设备
            /// </summary>
            public bool bIsP2PDevice;

            /// <summary>
            /// p2p设备的UUID
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public byte[] P2PDeviceUUID;

            /// <summary>
            /// P2P的本地命令本地端口
            /// </summary>
            public Int16 P2PLocalMsgPort;

            /// <summary>
            /// 服务端口信息
            /// </summary>
            public Int16 ServicePort;

            /// <summary>
            /// 协议类型
            /// </summary>
            public NET_DEV_PROTOL_TYPE NetDevProtolType;

            /// <summary>
            /// 用户参数 透传返回
            /// </summary>
            public IntPtr UserParam;
            /// <summary>
            /// 事件回调函数
            /// </summary>
            public NET_DEV_EventCallback EventCallback;

            /// <summary>
            /// 绘制窗口
            /// </summary>
            public IntPtr hWnd;

            /// <summary>
            /// 消息ID
            /// </summary>
            public uint Message;

            /// <summary>
            /// 连接状态回调
            /// </summary>
            public NET_DEV_ConnStatusCallback StatusCallback;
        };

        /// <summary>
        ///  主动连接设备函数[重连接设备间隔默认是5s , 默认是无事件上报的，延迟默认是8s, 当设备有码流预览时延迟为2s 无预览则是8s]
        /// </summary>
        /// <param name="Param">连接信息</param>
        /// <param name="Conn"> 返回的连接句柄</param>
        [DllImport(DllName, EntryPoint = "NET_CU_LOGIN")]
        public static extern bool NET_CU_LOGIN(ref NET_DEV_ConnParam Param, ref IntPtr Conn);

        /// <summary>
        ///  关闭连接
        /// </summary>
        /// <param name="Conn">连接句柄</param>
        [DllImport(DllName, EntryPoint = "NET_CU_LOGOUT")]
        public static extern void NET_CU_LOGOUT(IntPtr Conn);


        #endregion

        #region 参数设置接口

        /// <summary>
        /// 参数枚举
        /// </summary>
        public enum NET_DEV_PARAM_ID
        {
            /// <summary>
            /// 设备版本号参数 NET_DEV_QUERY_PARAM_IN param NULL OUT NET_DEV_VERSION
            /// </summary>
            NET_DEV_PARAM_VERSION = 1,

            /// <summary>
            /// 基本配置, 及授权信息NET_DEV_QUERY_PARAM_IN param NULL OUT NET_DEV_BASECFG
            /// </summary>
            NET_DEV_PARAM_BASECFG = 2,

            /// <summary>
            /// 查询系统时间参数 NET_DEV_QUERY_PARAM_IN param NULL OUT NET_DEV_TIMECFG
            /// </summary>
            NET_DEV_PARAM_TIME = 3,

            /// <summary>
            /// 网络配置参数 NET_DEV_QUERY_PARAM_IN param NULL OUT NET_DEV_NETCFG
            /// </summary>
            NET_DEV_PARAM_NET = 4,

            /// <summary>
            /// 服务端口号 NET_DEV_QUERY_PARAM_IN param NULL OUT NET_DEV_SERVICECFG
            /// </summary>
            NET_DEV_PARAM_SERVICECFG = 5,

            /// <summary>
            /// 查询所有用户信息参数 NET_DEV_QUERY_PARAM_IN param NULL OUT NET_DEV_USER_QUERY
            /// </summary>
            NET_DEV_PARAM_USER_QUERY = 6,
            /// <summary>
            /// 修改用户信息参数 NET_DEV_SET_PARAM_IN param NET_DEV_USER_CFG OUT NULL
            /// </summary>
            NET_DEV_PARAM_MODIFY_USER_CFG = 7,
            /// <summary>
            /// 新增用户参数 NET_DEV_SET_PARAM_IN param NET_DEV_USER_CFG OUT NULL
            /// </summary>
            NET_DEV_PARAM_USER_ADD = 8,
            /// <summary>
            /// 删除用户参数 NET_DEV_SET_PARAM_IN param NET_DEV_USER_DEL OUT NULL
            /// </summary>
            NET_DEV_PARAM_USER_DEL = 9,
            /// <summary>
            /// 画面调整参数 NET_DEV_QUERY_PARAM_IN param NULL OUT NET_DEV_VIDEOIN_EFFECT
            /// </summary>
            NET_DEV_PARAM_VIDEOIN_EFFECT = 10,
            /// <summary>
            /// NVR信道参数[NVR前端] NET_DEV_QUERY_PARAM_IN param NULL OUT NET_DEV_NVR_CHANNEL
            /// </summary>
            NET_DEV_PARAM_NVR_CHANNEL = 11,
            /// <summary>
            /// 摄像机配置参数[IPC前端] NET_DEV_QUERY_PARAM_IN param NULL OUT NET_DEV_CAMERA_CFG
            /// </summary>
            NET_DEV_PARAM_CAMERA_CFG = 12,

            // 编码参数配置 视频编码层面
            /// <summary>
            ///  视频编码参数 NET_DEV_QUERY_PARAM_IN param NULL OUT NET_DEV_ENCODECFG
            /// </summary>
            NET_DEV_PARAM_ENCODECFG = 13,
            /// <summary>
            /// 图片叠加通道参数 NET_DEV_QUERY_PARAM_IN 通道 NULL OUT NET_DEV_VENC_OVERLAY
            /// </summary>
            NET_DEV_PARAM_VENC_OVERLAY = 14,
            /// <summary>
            ///  字符叠加通道参数 NET_DEV_QUERY_PARAM_IN 通道 NULL OUT NET_DEV_VENC_OSD
            /// </summary>
            NET_DEV_PARAM_VENC_OSD = 15,
            /// <summary>
            ///  ROI参数 NET_DEV_QUERY_PARAM_IN 通道 NULL OUT NET_DEV_VENC_ROI
            /// </summary>
            NET_DEV_PARAM_VENC_ROI = 16,

            //以下是告警相关的参数
            /// <summary>
            /// 画面移动报警参数 NET_DEV_QUERY_PARAM_IN 通道 NET_DEV_MOTIONALARM_CFG
            /// </summary>
            NET_DEV_PARAM_MOTION_ALARM = 17,
            /// <summary>
            /// 视频丢失报警参数 NET_DEV_QUERY_PARAM_IN 通道 NET_DEV_LOSTALARM_CFG
            /// </summary>
            NET_DEV_PARAM_LOST_ALARM = 18,
            /// <summary>
            /// 区域遮挡报警参数 NET_DEV_QUERY_PARAM_IN 通道 NET_DEV_HIDEALARM_CFG
            /// </summary>
            NET_DEV_PARAM_HIDE_ALARM = 19,
            /// <summary>
            /// 告警输入通道参数 NET_DEV_QUERY_PARAM_IN 通道 NET_DEV_ALARMIN_CFG
            /// </summary>
            NET_DEV_PARAM_ALARMIN_ALARM = 20,
            /// <summary>
            /// 告警输出通道参数 NET_DEV_QUERY_PARAM_IN 通道 NET_DEV_ALARMOUT_CFG
            /// </summary>
            NET_DEV_PARAM_ALARMOUTCFG = 21,
            /// <summary>
            /// PIR探头参数 NET_DEV_QUERY_PARAM_IN 通道 NET_DEV_PIRALARM_CFG
            /// </summary>
            NET_DEV_PARAM_PIR_ALARM = 22,

            //联动参数
            /// <summary>
            /// 联动参数 NET_DEV_QUERY_PARAM_IN 通道 NET_DEV_ALARM_JOINT_CFG
            /// </summary>
            NET_DEV_PARAM_ALARM_JOINT = 23,
            /// <summary>
            /// 设备事件告警联动参数 NET_DEV_QUERY_PARAM_IN 通道 NET_DEV_EXCEPTION_HANDLE
            /// </summary>
            NET_DEV_PARAM_EXCEPTION = 24,
            /// <summary>
            /// 录像参数 NET_DEV_QUERY_PARAM_IN 通道 NET_DEV_RECORD_PARAM
            /// </summary>
            NET_DEV_PARAM_RECORD = 25,

            // 前端抓拍参数
            /// <summary>
            /// 抓拍参数 NET_DEV_QUERY_PARAM_IN 通道 NET_DEV_CAPTURE_CFG
            /// </summary>
            NET_DEV_PARAM_SNAPPIC = 26,

            // 查询硬盘信息
            NET_DEV_PARAM_PHY_DISK = 27, //物理磁盘 NET_DEV_QUERY_PARAM_IN param NULL OUT NET_DEV_PHY_DISK_CFG
            NET_DEV_PARAM_PRESETSET_QUERY = 28, //预置点参数 NET_DEV_QUERY_PARAM_IN NULL OUT NET_DEV_PRESETSET_CFG
            NET_DEV_PARAM_CRUISEWAYSET_QUERY = 29, //巡航参数集 NET_DEV_QUERY_PARAM_IN NULL OUT NET_DEV_CRUISEWAYSET_CFG
            //云台设置
            NET_DEV_PARAM_CRUISEWAY = 30, //巡航路径参数 NET_DEV_QUERY_PARAM_IN 通道 | 路径号(高位) NULL OUT NET_DEV_CRUISE_POINT
            NET_DEV_PARAM_PTZ_PARKACTION_CFG = 31, //闲置动作参数 NET_DEV_QUERY_PARAM_IN 通道 NET_DEV_PTZ_PARKACTION
            NET_DEV_PARAM_PTZ_TIME_TASK = 32, //定时任务参数 NET_DEV_QUERY_PARAM_IN 通道 NET_DEV_PTZ_TIMETASK
            NET_DEV_PARAM_PTZ_CFG = 33, //云台参数 NET_DEV_QUERY_PARAM_IN 通道 NET_DEV_PTZ_CFG

            // 串口设置
            NET_DEV_PARAM_SERIAL_CFG = 34, //串口配置 NET_DEV_QUERY_PARAM_IN 串口序号 NET_DEV_SERIAL_CFG

            // 日夜模式设置
            NET_DEV_PARAM_DAYNIGHT = 35, //日夜模式 NET_DEV_QUERY_PARAM_IN 通道 NET_DEV_DAYNIGHT

            // 网络设置
            NET_DEV_PARAM_WIFI_APSET = 36, //wifi热点列表 NET_DEV_QUERY_PARAM_IN NULL OUT NET_DEV_WIFI_APSET
            NET_DEV_PARAM_WIFICFG = 37, //wifi参数 NET_DEV_QUERY_PARAM_IN NULL OUT NET_DEV_WIFIINFO
            NET_DEV_PARAM_PPPOECFG = 38, //Pppoe设置 NET_DEV_QUERY_PARAM_IN 通道 NET_DEV_PPPOE
            NET_DEV_PARAM_PPPCFG = 39, //3G设置 NET_DEV_QUERY_PARAM_IN 通道 NET_DEV_PPP
            NET_DEV_PARAM_DIALPARAM = 40, //拨号参数 NET_DEV_QUERY_PARAM_IN 通道 NET_DEV_DIALPARM
            NET_DEV_PARAM_NTPCFG = 41, // 时间同步参数 NET_DEV_QUERY_PARAM_IN NET_DEV_NTCFG

            // //网络服务
            NET_DEV_PARAM_FTPUPLOAD_CFG = 42, // FTP参数 NET_DEV_QUERY_PARAM_IN NET_DEV_FTPUPLOAD_CFG
            NET_DEV_PARAM_SMTP_CFG = 43, //SMTP参数 NET_DEV_QUERY_PARAM_IN NET_DEV_SMTP_CFG
            NET_DEV_PARAM_UPNP_CFG = 44, //UPNP参数 NET_DEV_QUERY_PARAM_IN NULL OUT NET_DEV_QUERY_UPNP
            NET_DEV_PARAM_DDNS_CFG = 45, //DDNS参数 NET_DEV_QUERY_PARAM_IN NULL OUT NET_DEV_DDNS

            // 网络硬盘
            NET_DEV_PARAM_NET_DISK_CFG = 46, //网络硬盘 NET_DEV_QUERY_PARAM_IN NET_DEV_NETDISK_CFG

            // 报警联动
            NET_DEV_PARAM_ALARMHOST_CFG = 47, //报警服务器 NET_DEV_QUERY_PARAM_IN NET_DEV_ALARMHOST_CFG
            NET_DEV_PARAM_CMS_CFG = 48, // CMS服务器 NET_DEV_QUERY_PARAM_IN NET_DEV_CMS_CFG

            // GB28181参数
            NET_DEV_PARAM_GB28181_CFG = 49, //GB28181 NET_DEV_QUERY_PARAM_IN NET_DEV_GB28181_CFG

            //图像分析
            NET_DEV_PARAM_PATTERNSET_QUERY = 50, //查询巡游参数
            NET_DEV_PARAM_AVD_CFG = 51, //异常场景参数
            NET_DEV_PARAM_PEAOSC_CFG = 52, //周界配置
            NET_DEV_PARAM_CPC_CFG = 53, //客流统计配置

            NET_DEV_PARAM_VO_CFG = 54, //视频输出
            NET_DEV_PARAM_MAX = 55,
        };

        /// <summary>
        /// 参数查询结构体
        /// </summary>
        public struct NET_DEV_PARAM_QUERY
        {
            /// <summary>
            /// 参数ID
            /// </summary>
            public int ParamId;

            /// <summary>
            /// 查询的时候该参数为 0 设置的时候该参数为 1
            /// </summary>
            public int Param;
        };

        /// <summary>
        /// 参数查询结构体
        /// </summary>
        public struct NET_DEV_QueryParamParam
        {
            /// <summary>
            /// 通道号
            /// </summary>
            public uint Channel;

            /// <summary>
            /// 参数ID
            /// </summary>
            public uint ParamID;

            /// <summary>
            /// 参数查询结构体
            /// </summary>
            public NET_DEV_PARAM_QUERY InParam;


            /// <summary>
            /// 获取的参数数据 
            /// </summary>
            public IntPtr OutBuffer;

            /// <summary>
            /// 存储缓存大小
            /// </summary>
            public uint OutBufferSize;
            public IntPtr ReturnedSize;

            /// <summary>
            /// 超时时间
            /// </summary>
            public uint TimeOut;
        };

        /// <summary>
        /// 设置参数 结构体
        /// </summary>
        public struct NET_DEV_SetParamParam
        {
            /// <summary>
            /// 通道号
            /// </summary>
            public uint Channel;

            /// <summary>
            /// 参数ID
            /// </summary>
            public uint ParamID;

            /// <summary>
            /// 设置的参数数据
            /// </summary>
            public IntPtr InBuffer;

            /// <summary>
            /// 存储缓存大小
            /// </summary>
            public uint InBufferSize;


            /// <summary>
            /// 超时时间
            /// </summary>
            public uint TimeOut;
        };

        /// <summary>
        /// 查询参数
        /// </summary>
        /// <param name="Conn"> 摄像机标识</param>
        /// <param name="Param"> 查询参数</param>
        [DllImport(DllName, EntryPoint = "NET_CU_QUERY_PARAM")]
        public static extern bool NET_CU_QUERY_PARAM(IntPtr Conn, ref NET_DEV_QueryParamParam Param);

        /// <summary>
        /// 设置参数
        /// </summary>
        /// <param name="Conn"> 摄像机标识</param>
        /// <param name="Param"> 查询参数</param>
        [DllImport(DllName, EntryPoint = "NET_CU_SET_PARAM")]
        public static extern bool NET_CU_SET_PARAM(IntPtr Conn, ref NET_DEV_SetParamParam Param);

        #endregion

        #region 错误码
        /// <summary>
        /// 取上一错误码接口
        /// </summary>
        /// <returns> 错误码</returns>
        [DllImport(DllName, EntryPoint = "NET_CU_GET_LAST_ERROR")]
        public static extern uint NET_CU_GET_LAST_ERROR();
        #endregion

        #region 设备端口等参数
        /// <summary>
        /// 设备调用回调获取服务端口结构体
        /// </summary>
        public struct NET_DEV_GetServicePort
        {
            /// <summary>
            /// 用户数据
            /// </summary>
            public IntPtr UserParam;

            /// <summary>
            /// 获取设备能力的回调函数
            /// </summary>
            public NET_DEV_GetServicePortCallback Callback;
        }

        /// <summary>
        /// 获取服务端口的回调函数
        /// </summary>
        public delegate void NET_DEV_GetServicePortCallback(ref NET_DEV_SERVICECFG ServiceCfg, IntPtr UserParam);

        /// <summary>
        /// 获取服务端口
        /// </summary>
        /// <param name="Conn">连接句柄</param>
        /// <param name="param">获取服务端口数据结构</param>
        /// <returns></returns>
        [DllImport(DllName, EntryPoint = "NET_CU_GET_DEV_SERVICE_PORT")]
        public static extern bool NET_CU_GET_DEV_SERVICE_PORT(IntPtr Conn, ref NET_DEV_GetServicePort param);
        #endregion

        #region 设备能力集查询
        /// <summary>
        /// 信道能力集
        /// </summary>
        public struct NET_DEV_CH_CAPABILITIES
        {
            /// <summary>
            /// 视频编码类型
            /// </summary>
            public byte VideoEncType;

            /// <summary>
            /// 音频编码类型
            /// </summary>
            public byte AudioEncType;

            /// <summary>
            /// 图片叠加通道数目
            /// </summary>
            public byte OverlayCount;

            /// <summary>
            /// 遮挡报警通道数目
            /// </summary>
            public byte HideAlarmCount;

            /// <summary>
            /// 动态检测报警通道数目
            /// </summary>
            public byte MotionAlarmCount;

            /// <summary>
            /// 字符叠加通道数目，目前为1个，优先保障时间戳的OSD
            /// </summary>
            public byte OsdCount;

            /// <summary>
            /// 异常告警采用位定义，bit1 表示通道断开， 硬件故障
            /// </summary>
            public byte LostAlarm;

            /// <summary>
            /// 码流通道数目
            /// </summary>
            public byte StreamCount;

            /// <summary>
            /// 支持的分辨率定义
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public int[] Resolution;

            /// <summary>
            /// 采样频率
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = NET_DEV_MAX_STREAM_NUM)]
            public int[] FPS;

            /// <summary>
            /// 智能信道使能, IVS
            /// </summary>
            public int Ima;
        };

        public struct NET_DEV_CAPABILITIES
        {
            /// <summary>
            /// 产品型号
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string ProductName;

            /// <summary>
            /// 设备类型
            /// </summary>
            public byte DevType;

            /// <summary>
            /// 实况通道数
            /// </summary>
            public byte EncChnCount;

            /// <summary>
            /// 解码通道数
            /// </summary>
            public byte DecChnCount;

            /// <summary>
            /// 音频输入个数
            /// </summary>
            public byte AudioInCount;

            /// <summary>
            /// 音频输出个数
            /// </summary>
            public byte AudioOutCount;

            /// <summary>
            /// 报警输入个数
            /// </summary>
            public byte AlarmInCount;

            /// <summary>
            /// 报警输出个数
            /// </summary>
            public byte AlarmOutCount;

            /// <summary>
            /// 232串口个数
            /// </summary>
            public byte Rs232Count;

            /// <summary>
            /// 485串口个数
            /// </summary>
            public byte Rs485Count;

            public byte EthCount;
            public byte DiskCount;
            public byte VoutCount;
            public byte UsbCount;
            public byte CruisesPerChn;
            public byte PatternPerChn;
            public byte ScreenCount;
            public byte MixEncChn;
            public int SystemCap;
            public int ProtolCap;
            public int InProtolCap;
            public int IvsCap;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public int[] Res1;

            public NET_DEV_CH_CAPABILITIES ChannelCap;
        };

        /// <summary>
        /// 设备调用回调获取设备能力集结构体
        /// </summary>
        public struct NET_DEV_GetDeviceCapabilities
        {
            /// <summary>
            /// 用户数据
            /// </summary>
            public IntPtr UserParam;

            /// <summary>
            /// 获取设备能力的回调函数
            /// </summary>
            public NET_DEV_GetDeviceCapabilitiesCallback Callback;
        }

        /// <summary>
        /// 获取设备能力的回调函数
        /// </summary>
        public delegate void NET_DEV_GetDeviceCapabilitiesCallback(ref NET_DEV_CAPABILITIES Capabilities, IntPtr UserParam);


        /// <summary>
        /// 查询设备能力
        /// </summary>
        /// <param name="Conn">连接句柄</param>
        /// <param name="param">获取设备能力结构体</param>
        /// <returns></returns>
        [DllImport(DllName, EntryPoint = "NET_CU_GET_DEV_CAPABILITIES")]
        public static extern bool NET_CU_GET_DEV_CAPABILITIES(IntPtr Conn, ref NET_DEV_GetDeviceCapabilities param);

        #endregion

        #region 设备实时预览
        /// <summary>
        /// 数据回调
        /// </summary>
        /// <param name="Frame">数据帧</param>
        /// <param name="UserParam">用户数据</param>
        public delegate void NET_DEV_PreviewDataCallback(ref NET_DEV_MEDIA_FRAME Frame, IntPtr UserParam);

        /// <summary>
        /// 实时预览连接状态回调函数
        /// </summary>
        /// <param name="Code">状态码</param>
        /// <param name="hWnd">窗体句柄</param>
        /// <param name="Msg">消息ID</param>
        /// <param name="UserParam">用户参数 透传返回</param>
        public delegate void NET_DEV_PreviewStatusCallback(Int16 Code, IntPtr hWnd, uint Msg, IntPtr UserParam);

        /// <summary>
        /// 流类型定义
        /// </summary>
        public enum NET_DEV_STREAM_MIX_TYPE
        {
            NET_DEV_STREAM_MIX_VIDEO = 0, //视频流
            NET_DEV_STREAM_MIX_AV = 1 //音视频复合流
        };

        /// <summary>
        /// 码流类型
        /// </summary>
        public enum NET_DEV_STREAM_TYPE
        {
            /// <summary>
            /// 主码流
            /// </summary>
            NET_DEV_STREAM_MAIN = 0,

            /// <summary>
            /// 子码流
            /// </summary>
            NET_DEV_STREAM_SECOND = 1,

            /// <summary>
            /// 第三码流
            /// </summary>
            NET_DEV_STREAM_THIRD = 2
        };

        /// <summary>
        /// 实时预览参数
        /// </summary>
        public struct NET_DEV_PreviewParam
        {
            /// <summary>
            /// 通道号
            /// </summary>
            public uint Channel;

            /// <summary>
            /// 码流类型
            /// </summary>
            public byte StreamType;

            /// <summary>
            /// 内容，具体参考宏定义
            /// </summary>
            public byte Content;

            /// <summary>
            /// 采用的传输协议 0 - TCP  1 - UDP
            /// </summary>
            public uint Protol;

            /// <summary>
            /// 断线是否自动重连
            /// </summary>
            public bool AutoReconnect;

            /// <summary>
            /// 用户参数 透传返回
            /// </summary>
            public IntPtr UserParam;

            /// <summary>
            /// 数据回调函数
            /// </summary>
            public NET_DEV_PreviewDataCallback DataCallback;

            /// <summary>
            /// 绘制窗口句柄
            /// </summary>
            public IntPtr hWnd;

            /// <summary>
            /// 消息ID
            /// </summary>
            public uint Message;

            /// <summary>
            /// 连接状态回调函数
            /// </summary>
            public NET_DEV_PreviewStatusCallback StatusCallback;
        }

        /// <summary>
        /// 设备实时预览
        /// </summary>
        /// <param name="Conn">连接句柄</param>
        /// <param name="Param">设备实时预览数据结构</param>
        /// <param name="Preview">打开预览返回的句柄</param>
        [DllImport(DllName, EntryPoint = "NET_CU_START_PREVIEW")]
        public static extern bool NET_CU_START_PREVIEW(IntPtr Conn, ref NET_DEV_PreviewParam Param,
            ref IntPtr Preview);

        /// <summary>
        /// 停止预览
        /// </summary>
        /// <param name="Preview">预览句柄</param>
        [DllImport(DllName, EntryPoint = "NET_CU_STOP_PREVIEW")]
        public static extern void NET_CU_STOP_PREVIEW(ref IntPtr Preview);

        #endregion

        #region 报警接口

        /// <summary>
        /// 报警数据大小
        /// </summary>
        public const int NET_DEV_ALARM_DATA_SIZE = 64;

        /// <summary>
        /// 报警类型
        /// </summary>
        public enum NET_DEV_ALARM_TYPE
        {
            NET_DEV_ALARM_TYPE_MOTION = 0, //动态侦测
            NET_DEV_ALARM_TYPE_LOST = 1, //视频信号丢失
            NET_DEV_ALARM_TYPE_HIDE = 2, //视频遮挡
            NET_DEV_ALARM_TYPE_IO = 3, //外部报警IO
            NET_DEV_ALARM_TYPE_PIR = 4, //PIR
            NET_DEV_ALARM_TYPE_AVD = 5, //异常场景
            NET_DEV_ALARM_TYPE_PEA_OSC = 6, //周界（物体运动
            NET_DEV_ALARM_TYPE_BUTT
        };

        /// <summary>
        /// 报警数据信息
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct NET_DEV_ALARM_ITEM
        {
            /// <summary>
            /// 通道
            /// </summary>
            public int Channel;

            /// <summary>
            /// 告警类型
            /// </summary>
            public int AlarmType;

            /// <summary>
            /// 告警子类型
            /// </summary>
            public int AlarmSubType;

            /// <summary>
            /// 动作
            /// </summary>
            public int Action;

            /// <summary>
            /// 报警时间
            /// </summary>
            public int Time;

            /// <summary>
            /// 报警数据,类型依赖告警类型
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = NET_DEV_ALARM_DATA_SIZE)]
            public byte[] Data;
        }

        /// <summary>
        /// 设备事件回调函数
        /// </summary>
        /// <param name="Report">报警数据信息</param>
        /// <param name="UserParam">用户参数</param>
        public delegate void NET_DEV_EventCallback(ref NET_DEV_ALARM_ITEM Report, IntPtr UserParam);


        #endregion

        #region 云台控制

        public const int NET_DEV_PTZ_NAME_LEN = 24;

        /// <summary>
        /// 云台动作定义
        /// </summary>
        public enum NET_DEV_PTZ_ACTION
        {
            NET_DEV_PTZ_ID_STOP = 0, //停止
            NET_DEV_PTZ_ID_AUTO = 1, //自动
            NET_DEV_PTZ_ID_LEFT = 2, //左
            NET_DEV_PTZ_ID_RIGHT = 3, //右
            NET_DEV_PTZ_ID_UP = 4, //上
            NET_DEV_PTZ_ID_DOWN = 5, //下
            NET_DEV_PTZ_ID_LEFT_UP = 6, //左上
            NET_DEV_PTZ_ID_LEFT_DOWN = 7, //左下
            NET_DEV_PTZ_ID_RIGHT_UP = 8, //右上
            NET_DEV_PTZ_ID_RIGHT_DOWN = 9, //右下

            NET_DEV_PTZ_ID_SET_PP = 10, //设置预置点
            NET_DEV_PTZ_ID_USE_PP = 11, //调用预置点
            NET_DEV_PTZ_ID_DEL_PP = 12, //删除预置点

            NET_DEV_PTZ_ID_ADD_ZOOM = 13, //增加ZOOM
            NET_DEV_PTZ_ID_SUB_ZOOM = 14, //减少ZOOM
            NET_DEV_PTZ_ID_ADD_FOCUS = 15, //增加FOCUS
            NET_DEV_PTZ_ID_SUB_FOCUS = 16, //减少FOCUS
            NET_DEV_PTZ_ID_ADD_IRIS = 17, //扩大光圈
            NET_DEV_PTZ_ID_SUB_IRIS = 18, //缩小光圈

            NET_DEV_PTZ_ID_TURN_ON = 19, //打开辅助开关
            NET_DEV_PTZ_ID_TURN_OFF = 20, //关闭辅助开关

            NET_DEV_PTZ_ID_WIPERS_ON = 21, //雨刷开启
            NET_DEV_PTZ_ID_WIPERS_OFF = 22, //雨刷关闭

            NET_DEV_PTZ_ID_START_CRZ = 23, //开始巡航
            NET_DEV_PTZ_ID_STOP_CRZ = 24, //停止巡航

            NET_DEV_PTZ_ID_3D = 25, //3d
            NET_DEV_PTZ_ID_LEFT_LIMIT = 26, //左限位
            NET_DEV_PTZ_ID_RIGHT_LIMIT = 27, //右限位

            NET_DEV_PTZ_ID_RANDOM = 28, //随机动作
            NET_DEV_PTZ_ID_RUN_PTN = 29, //执行巡游
            NET_DEV_PTZ_ID_START_PTN = 30, //开始巡游
            NET_DEV_PTZ_ID_STOP_PTN = 31 //暂停巡游
        };

        /// <summary>
        /// 云台预置点
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct NET_DEV_PTZ_PRESET_CRUISE_PATTERN
        {
            public int Valid;
            public int No;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = NET_DEV_PTZ_NAME_LEN)]
            public string Name;
        };

        /// <summary>
        /// 云台控制
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct NET_DEV_PTZ_CONTROL
        {
            public int Action;
            public int Flag;

            public int Speed;

            public NET_DEV_PTZ_PRESET_CRUISE_PATTERN Preset;
        };

        /// <summary>
        /// 3d位置
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct NET_DEV_PTZ_3D
        {
            public int XOffset;
            public int YOffset;
            public int Amplify;
        };

        /// <summary>
        /// 云台控制
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct NET_DEV_PTZ_CONTROL_3D
        {
            public int Action;
            public int Flag;

            public int Speed; //速度

            public NET_DEV_PTZ_3D Preset;
        };

        /// <summary>
        /// PTZ控制
        /// </summary>
        /// <param name="Conn">摄像机标识</param>
        /// <param name="Channel"> 通道号</param>
        /// <param name="Req">控制参数</param>
        [DllImport(DllName, EntryPoint = "NET_CU_PTZ_CONTROL")]
        public static extern bool NET_CU_PTZ_CONTROL(IntPtr Conn, uint Channel, ref NET_DEV_PTZ_CONTROL Req);

        /// <summary>
        /// PTZ3d控制
        /// </summary>
        /// <param name="Conn">摄像机标识</param>
        /// <param name="Channel"> 通道号</param>
        /// <param name="Req">控制参数</param>
        [DllImport(DllName, EntryPoint = "NET_CU_PTZ_CONTROL")]
        public static extern bool NET_CU_PTZ_CONTROL(IntPtr Conn, uint Channel, ref NET_DEV_PTZ_CONTROL_3D Req);

        #endregion

        #region 抓取图片
        /// <summary>
        /// 抓图请求参数
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct NET_DEV_MANUL_SNAPPIC_REQ
        {
            public byte StreamType; //抓图码流类型
            public byte Quality; //抓图质量0-9，值越小，图片质量越高,
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public byte[] Res;
        };

        /// <summary>
        /// 抓图参数
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct NET_DEV_DevCaptureParam
        {
            public uint Channel;

            public NET_DEV_MANUL_SNAPPIC_REQ Req;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = NET_DEV_MAX_PATH_LEN)]
            public string FileName;

            public IntPtr UserParam;
        };

        public const int NET_DEV_MAX_PATH_LEN = 260;

        [DllImport(DllName, EntryPoint = "NET_CU_CAPTURE")]
        public static extern bool NET_CU_CAPTURE(IntPtr Conn, ref NET_DEV_DevCaptureParam Param);

        #endregion

        #region  状态设置

        /// <summary>
        /// 系统序号
        /// </summary>
        public enum NET_DEV_STATE_IDX
        {
            NET_DEV_STATE_NETWORK = 0,
            NET_DEV_STATE_UPNP = 1,
            NET_DEV_STATE_DISK = 2,
            NET_DEV_STATE_PIX_CAL = 3,
            NET_DEV_STATE_IRIS_CAL = 4,
            NET_DEV_STATE_CHANNNEL = 5,
            NET_DEV_STATE_WORKS = 6
        };

        /// <summary>
        /// 设备设备状态查询请求
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct NET_DEV_STATE_QUERY_REQ
        {
            public int StateType;
        };

        /// <summary>
        /// 设备状态查询返回
        /// </summary>
        public struct NET_DEV_STATE_QUERY_RSP
        {
            public int StateType;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 856)]
            public byte[] Data; //固定长度，结尾需要补齐
        };


        /// <summary>
        /// 查询设备状态参数
        /// </summary>
        public struct NET_DEV_QueryDeviceStateParam
        {
            public IntPtr UserParam;
            public NET_DEV_STATE_QUERY_REQ Req;
            public IntPtr IntptrForNET_DEV_STATE_QUERY_RSP;
            public uint OutBufferSize;
            public uint TimeOut;
        };

        [DllImport(DllName, EntryPoint = "NET_CU_DEVICE_STATES")]
        public static extern bool NET_CU_DEVICE_STATES(IntPtr Conn, ref NET_DEV_QueryDeviceStateParam Param);

        #endregion

        #region 剩余Ext

        public const int NET_DEV_MAX_STREAM_NUM = 3;
        private const int NET_DEV_MAX_URL_LEN = 256;

        /// <summary>
        /// 网卡序号
        /// </summary>
        public enum NET_DEV_NIC_IDX
        {
            NET_DEV_NIC_IDX_ETH0 = 0,
            NET_DEV_NIC_IDX_ETH1 = 1,
            NET_DEV_NIC_IDX_ETH2 = 2,
            NET_DEV_NIC_IDX_ETH3 = 3,
            NET_DEV_NIC_IDX_WIFI0 = 4,
            NET_DEV_NIC_IDX_BUTT = 5
        };

        /// <summary>
        /// 网络状态
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct NET_DEV_NETSTATES
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = NET_DEV_MAX_ETH_NICS + 3)]
            public byte[] NicState;

            public byte PPPOEState;
            public byte DIALState;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public byte[] Res;
        }

        /// <summary>
        /// 设备状态
        /// </summary>
        public struct NET_DEV_WORKSTATE
        {
            public int DeviceState;
            public NET_DEV_DISKSTATES DiskState;
            public NET_DEV_NETSTATES NetState;
            public NET_DEV_CHANNSTATES ChannState;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = NET_DEV_MAX_ALARM_IN_NUM)]
            public byte[] AlarmInState;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = NET_DEV_MAX_ALARM_OUT_NUM)]
            public byte[] AlarmOutState;
            public int LocalDisplayState;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = NET_DEV_MAX_CHANN_NUM)]
            public byte[] AudioChannState;
        };

        public const int NET_DEV_MAX_NET_DISK = 16;

        /// <summary>
        /// 磁盘状态
        /// </summary>
        public struct NET_DEV_DISKSTATE
        {
            public int Volume;
            public int FreeSpace;
            public int State;
        };

        public struct NET_DEV_DISKSTATES
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = NET_DEV_MAX_NET_DISK)]
            public NET_DEV_DISKSTATE[] States;
        };

        /// <summary>
        /// 通道状态结构
        /// </summary>
        public struct NET_DEV_CHANNSTATE
        {
            public byte RecordState;
            public byte SignalState;
            public byte HardwareState;
            public byte Res;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = NET_DEV_MAX_STREAM_NUM)]
            public int[] BitRate;
        };

        /// <summary>
        /// 通道状态组
        /// </summary>
        public struct NET_DEV_CHANNSTATES
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = NET_DEV_MAX_CHANN_NUM)]
            public NET_DEV_CHANNSTATE[] States;
        };

        /// <summary>
        /// 控制指令
        /// </summary>
        public struct NET_DEV_CONTROL
        {
            public int Command;
            public int Param;
        };

        /// <summary>
        /// 设备控制
        /// </summary>
        /// <param name="Conn">连接句柄</param>
        /// <param name="Param">控制指令</param>
        [DllImport(DllName, EntryPoint = "NET_CU_DEVICE_CONTROL")]
        public static extern unsafe bool NET_CU_DEVICE_CONTROL(IntPtr Conn, NET_DEV_CONTROL* Param);

        public struct NET_DEV_DOMAINADDR
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = NET_DEV_MAX_URL_LEN)]
            public byte[] Addr;
        }

        /// <summary>
        /// UPNP端口映射状态
        /// </summary>
        public struct NET_DEV_UPNP_PORT_STATE
        {
            public int dwStatus;
            public short InternalPort;
            public short ExternalPort;
        }

        /// <summary>
        /// UPNP状态
        /// </summary>
        public struct NET_DEV_UPNP_STATE
        {
            private NET_DEV_DOMAINADDR NatInternalIp;
            private NET_DEV_DOMAINADDR NatExternalIp;
            private NET_DEV_UPNP_PORT_STATE ResultMsgPort;
            private NET_DEV_UPNP_PORT_STATE ResultRtspPort;
            private NET_DEV_UPNP_PORT_STATE ResultHttpPort;
            private NET_DEV_UPNP_PORT_STATE ResultRtmpPort;
        }

        /// <summary>
        /// 录像类型
        /// </summary>
        public enum NET_DEV_RECORD_TYPE : uint
        {
            NET_DEV_RECORD_TIMER = 0x0001, //定时录像
            NET_DEV_RECORD_ALARM = 0x0002, //报警录像
            NET_DEV_RECORD_MOTION = 0x0003, //动态监测录像
            NET_DEV_RECORD_MANUAL = 0x0004, //手动录像
            NET_DEV_RECORD_LOST = 0x0005, //视频丢失录像
            NET_DEV_RECORD_HIDE = 0x0006, //视频遮挡录像
            NET_DEV_RECORD_NET_FAULT = 0x0007, //设备网络断望录像

            NET_DEV_RECORD_ALL = 0xFFFFFFFF //全部类型
        };

        /// <summary>
        /// 录像详细类型
        /// </summary>
        public enum NET_DEV_RECORD_DETAIL_TYPE
        {
            NET_DEV_RECORD_DETAIL_ITEM = 0, //录像列表
            NET_DEV_RECORD_DETAIL_OUTLINE = 1 //录像概要
        };

        /// <summary>
        /// 录像查询条件
        /// </summary>
        public struct NET_DEV_RECORD_COND
        {
            /// <summary>
            /// 录像流详细类型 具体参考宏NET_DEV_RECORD_DETAIL_TYPE
            /// </summary>
            public int DetailType;

            /// <summary>
            ///录像类型
            /// </summary>
            public int RecordType;

            /// <summary>
            /// 查询起始时间
            /// </summary>
            public int BeginTime;

            /// <summary>
            /// 查询结束时间
            /// </summary>
            public int EndTime;
        };

        /// <summary>
        /// 录像查询请求
        /// </summary>
        public struct NET_DEV_RECORD_QUERY_REQ
        {
            /// <summary>
            /// 查询的条件
            /// </summary>
            public NET_DEV_RECORD_COND Cond;

            /// <summary>
            /// 开始查询渐渐
            /// </summary>
            public int BeginNo;

            /// <summary>
            /// 请求的录像个数
            /// </summary>
            public int ReqCount;

            /// <summary>
            /// 会话ID
            /// </summary>
            public int SessionId;
        };

        /// <summary>
        /// 帧的分解段描述
        /// </summary>
        public struct NET_DEV_MEDIA_NALDESC
        {
            /// <summary>
            /// NAL数量
            /// </summary>
            public int NalNum;
        }

        /// <summary>
        /// 协议传输协议类别
        /// </summary>
        public enum NET_DEV_TRANSPROTOL
        {
            NET_DEV_TRANS_TCP = 0, //TCP
            NET_DEV_TRANS_UDP = 1 //UDP
        };


        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct NET_DEV_ETHCFG
        {
            public byte NICCount;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public byte[] Res;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = NET_DEV_MAX_ETH_NICS)]
            public NET_DEV_NICCFG[] EthNICs;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct NET_DEV_NICCFG
        {
            public NET_DEV_IPADDR IPAddr;

            public NET_DEV_IPADDR Netmask;

            public NET_DEV_IPADDR Gateway;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = NET_DEV_MAC_ADDR_LEN)]
            public String MACAddr;

            public byte EnableDHCP;
            public byte EnableAutoDNS;
            public byte Mtu;
            public byte Interface;

            public NET_DEV_IPADDR DNS1;

            public NET_DEV_IPADDR DNS2;
        }

        public struct NET_DEV_WIFINIC
        {
            public int EnableWifi;
            public NET_DEV_NICCFG NicCfg;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct NET_DEV_IPADDR
        {
            /// <summary>
            /// IPV4地址
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = NET_DEV_IPV4_ADDR_LEN)]
            public String IpV4;

            /// <summary>
            /// IPV6地址
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = NET_DEV_IPV6_ADDR_LEN)]
            public String IpV6;
        }


        public struct NET_DEV_SERVICECFG
        {
            public Int16 MsgPort;
            public Int16 RtspPort;
            public Int16 HttpPort;
            public Int16 RtmpPort;
        }

        /// <summary>
        /// 时间
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct NET_DEV_TIME_EX
        {
            public Int32 Zone; /* 时区 */
            public Int16 Year; /* 年 */
            public byte Month; /* 月 */
            public byte Date; /* 日 */
            public byte Hour; /* 时 */
            public byte Minute; /* 分 */
            public byte Second; /* 秒 */
            public byte Day; /* 当前星期 0-星期天 1-星期一 以此类推  */
            public Int32 MilliSec; /* 毫秒 */
        }

        /// <summary>
        /// 设备命令号表
        /// </summary>
        public enum NET_DEV_MSG_ID
        {
            NET_DEV_MSG_LOGIN = 1000, /* +[user_cfg/user_cfg_rsp] [登录命令] 发起会话 */
            NET_DEV_MSG_LOGOUT, /* -[无/无] 结束会话 */
            NET_DEV_MSG_CAPABILITIES, /* +[无/NET_DEV_CAPABILITIES] 获取设备能力集 */
            NET_DEV_MSG_ALARMSUBSCRIBE, /* [[无/无] 报警订阅[已经删除命令]] */
            NET_DEV_MSG_PTZ_CONTROL, /* +[ptz_ctrl_req/无] PTZ控制命令 */
            NET_DEV_MSG_MANUL_SNAPPIC, /* +[NET_DEV_MANUL_SNAPPIC_REQ/无] 手动抓拍命令 */
            NET_DEV_MSG_RECORD_QUERY, /* +[record_query_req/无] 录像查询控制命令 */
            NET_DEV_MSG_PIC_QUERY, /* [[pic_query_req/无] 录像查询控制命令[已经删除命令]] */
            NET_DEV_MSG_LOG_QUERY, /* [[log_query_req/无] 日志查询控制命令[已经删除命令]] */
            NET_DEV_MSG_DEV_CONTROL, /* +[dev_ctrl_req/无] 设备控制命令 */
            NET_DEV_MSG_DEV_STATE, /* +[dev_state_req/dev_state_rsp] 设备状态查询命令 */
            NET_DEV_MSG_FORMATDISK, /* [[无/无][已经删除命令]] 格式化硬盘 */
            NET_DEV_MSG_ALARMSUBMIT, /* -[alarm_subscribe/AlarmPushJson] 报警上报 */
            NET_DEV_MSG_MEDIA_URL, /* +[media_query_ext/media_rsp_url] 媒体URL查询 */
            NET_DEV_MSG_KEEPALIVE, /* -[无/无] 保活命令 */
            NET_DEV_MSG_NVR_DEVLIST, /* [[无/无][已经删除命令]] NVR对应设备列表 */

            // DEC相关请求
            NET_DEV_MSG_DEC_DIVMODE_QUERY = 1080, /* +[无/div_desc] 设备支持的分屏模式 */
            NET_DEV_MSG_DEC_SCREEN_STATE = 1081, /* +[screen_state_req/screen_state_rsp] 解码维护-查询屏幕状态命令字 */
            NET_DEV_MSG_DEC_SCREEN_SETDIV, /* +[screen_setdiv_req/无] 解码维护-设置分屏命令字 */
            NET_DEV_MSG_DEC_SCREEN_ENTERFULL, /* +[screen_fullmode_req/无] 解码维护-进入全屏显示命令字 */
            NET_DEV_MSG_DEC_SCREEN_EXITFULL, /* +[screen_fullmode_req/无] 解码维护-退出全屏显示命令字 */
            NET_DEV_MSG_DEC_TVW_PLAY, /* +[tvw_play_req/无] 解码维护-透明窗口解码播放命令字 */
            NET_DEV_MSG_DEC_DIV_CLEAR, /* +[div_clear_req/无] 解码维护-清除窗口图像命令字 */
            NET_DEV_MSG_DEC_BIND_SET, /* +[bind_set_reqv2/bind_rsp] 解码维护-设置绑定关系 */
            NET_DEV_MSG_DEC_BIND_STATE, /* +[bind_state_req/bind_state_rsp] 解码维护-查询绑定信息 */

            // PF通知给业务的消息
            NET_DEV_MSG_PF_REGISTER = 1100, /* [pfreg_req/无] PF向业务进行注册 */
            NET_DEV_MSG_PF_GETMDS, /* [pfgetmds/MdsInfo] 根据emu获取mds信息 */
            NET_DEV_MSG_PF_KEEPALIVE, /* [无/无] PF向业务发送的KEEP ALIVE消息 */
            NET_DEV_MSG_PF_MDSUPDATE, /* [pfmdsupdate/无] 业务主动向单元发起更换MDS的请求 */
            NET_DEV_MSG_PF_CMSTIME, /* [无/无] 业务让单元进行同步ntp的请求[已经删除命令] */
            NET_DEV_MSG_PF_GETCHNLSTATE, /*+[获取码流通道的状态信息/NC_CHANNEL_STATE_JSON] 业务进行获取VCU码流通道状态信息*/
        };

        #endregion
    }
}
