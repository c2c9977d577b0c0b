/*
 * Turns UDP heartbeat datagrams from the loudspeaker into PrireRaSpeakerHeartbeat objects and
 * passes each one to the view model. OnReceivedBuffer overrides the base sender's receive hook and
 * picks a struct layout by comparing the datagram length with marshalled struct sizes that the
 * constructor computes once. It then converts the bytes, copies the fields and, for the V1.x
 * layout, works out a version and a play mode from the version bytes and the state byte. Only
 * datagrams of a recognized length lead to a call to OnRaiseGotHeartbeatPacket.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using GalaSoft.MvvmLight.CommandWpf;
using System.Windows.Threading;
using System.Timers;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    /// <summary>
    /// 设置飞机扩音器实例化
    /// </summary>
    class PrireRaSpeakUdpSender : UdpSenderBase
    {
        /// <summary>
        /// Receives every decoded heartbeat; it is set once in the constructor and is not checked
        /// for null.
        /// </summary>
        private readonly LoudSpeakerControlViewModel _viewModel;

        /// <summary>
        /// 心跳包Old 长度
        /// </summary>
        private readonly int heartbeatOld;

        /// <summary>
        /// 心跳包V1.0orV1.1 长度
        /// </summary>
        private readonly int heartbeatV1_0orV1_1;

        public PrireRaSpeakUdpSender(LoudSpeakerControlViewModel viewModel)
        {
            _viewModel = viewModel;
            // Marshal.SizeOf gives the unmanaged struct size, which is what a raw datagram's
            // length is compared against, so each packet needs only integer comparisons.
            heartbeatOld = Marshal.SizeOf(typeof(Player_Info));
            heartbeatV1_0orV1_1 = Marshal.SizeOf(typeof(Player_Info_V_1_x));
        }

        protected override void OnReceivedBuffer(byte[] buffer)
        {
            int bufferLength = buffer.Length;
            PrireRaSpeakerHeartbeat heartbeatData = null;
            // The length alone picks the layout: if the two sizes were ever equal, the old layout
            // would win, and any other length leaves heartbeatData null.
            if (bufferLength == heartbeatOld)
            {
                var playerInfo = BytesToStruct<Player_Info>(buffer);
                heartbeatData = new PrireRaSpeakerHeartbeat
                {
                    CurrPlayerState = (E_PLAYER_STATE)playerInfo.curr_player_state,
                    Downloading = playerInfo.downloading,
                    DownloadPercentage = playerInfo.dl_percentage,
                    Duration = playerInfo.duration,
                    Error = playerInfo.error,
                    FileExist = playerInfo.file_exist,
                    FileName = playerInfo.file_name,
                    PlayCount = playerInfo.play_count,
                    Pos = playerInfo.pos,
                    Repeat = playerInfo.repeat,
                    Tag = playerInfo.tag,
                    Vol = playerInfo.vol
                };
            }
            else if (bufferLength == heartbeatV1_0orV1_1)
            {
                var playerInfo = BytesToStruct<Player_Info_V_1_x>(buffer);
                // The V1.x state byte carries two values: the low nibble becomes CurrPlayerState
                // and the high nibble becomes CircleMode below, e.g. 0x23 gives a state of 0x03
                // and a mode of 0x20.
                heartbeatData = new PrireRaSpeakerHeartbeat
                {
                    CurrPlayerState = (E_PLAYER_STATE)(0xf & playerInfo.curr_player_state), // 屏蔽单曲模式、顺序播放
                    Downloading = playerInfo.downloading,
                    DownloadPercentage = playerInfo.dl_percentage,
                    Duration = playerInfo.duration,
                    Error = playerInfo.error,
                    FileExist = playerInfo.file_exist,
                    FileName = playerInfo.file_name,
                    PlayCount = playerInfo.play_count,
                    Pos = playerInfo.pos,
                    Repeat = playerInfo.repeat,
                    Tag = playerInfo.tag,
                    Vol = playerInfo.vol,
                    // V1.x 新加
                    FreeDisk = playerInfo.free_disk,
                    Index = playerInfo.index,
                    NumSong = playerInfo.num_song,
                    Ver = playerInfo.ver,
                    // V1.2 新加
                    TCPConnectionCount = playerInfo.tag
                };

                // The first two version bytes are read as ASCII characters, so bytes '1','3' give
                // V1_3.
                var verCh0 = (char)playerInfo.ver[0];
                var verCh1 = (char)playerInfo.ver[1];
                if (verCh0 == '1')
                {
                    // Any minor digit that is not listed, such as '0' or '7', is reported as
                    // Future.
                    switch (verCh1)
                    {
                        case '1':
                            heartbeatData.VersionType = SpeakerVersionType.V1_1;
                            break;
                        case '2':
                            heartbeatData.VersionType = SpeakerVersionType.V1_2;
                            break;
                        case '3':
                            heartbeatData.VersionType = SpeakerVersionType.V1_3;
                            break;
                        case '4':
                            heartbeatData.VersionType = SpeakerVersionType.V1_4;
                            break;
                        case '5':
                            heartbeatData.VersionType = SpeakerVersionType.V1_5;
                            break;
                        case '6':
                            heartbeatData.VersionType = SpeakerVersionType.V1_6;
                            break;
                        default:
                            heartbeatData.VersionType = SpeakerVersionType.Future;
                            break;
                    }
                    // 取播放模式
                    heartbeatData.CircleMode = (E_PLAYER_STATE)(0xf0 & playerInfo.curr_player_state);    // 取 播放模式
                }
                // 超过1.0，往上走了，却不是（>1）同一个系列的新版本
                else if (verCh0 > '1')
                {
                    // The check compares characters, so any major character above '1' lands here
                    // and is treated as Future, with the play mode still taken from the high
                    // nibble.
                    heartbeatData.VersionType = SpeakerVersionType.Future;
                    // 取播放模式
                    heartbeatData.CircleMode = (E_PLAYER_STATE)(0xf0 & playerInfo.curr_player_state);    // 取 播放模式
                }
                else    // 不大于1.0，1.0版本
                {
                    // CircleMode is never set on this path, so it stays null for version 1.0
                    // packets.
                    heartbeatData.VersionType = SpeakerVersionType.V1_0;
                }
            }

            // A datagram of unrecognized length is dropped without raising anything.
            if (heartbeatData != null)
            {
                _viewModel.OnRaiseGotHeartbeatPacket(heartbeatData);
            }
        }
    }


    /// <summary>
    /// 扩音器控制下飞机心跳索引
    /// </summary>
    class PrireRaSpeakerHeartbeat
    {
        /// <summary>
        /// For V1.x packets this holds only the low nibble of the state byte.
        /// </summary>
        public E_PLAYER_STATE CurrPlayerState { get; set; }
        /// <summary>
        /// Null for old-layout packets and for V1.x packets that report version 1.0.
        /// </summary>
        public E_PLAYER_STATE? CircleMode { get; set; }
        public E_ERROR Error { get; set; }
        public byte Repeat { get; set; }
        public byte FileExist { get; set; }
        public byte Downloading { get; set; }
        public byte Tag { get; set; }
        public int DownloadPercentage { get; set; }
        public int Duration { get; set; }
        public int Pos { get; set; }
        public int Vol { get; set; }
        public int PlayCount { get; set; }
        public string FileName { get; set; }
        public SpeakerVersionType VersionType { get; set; }
        /// <summary>
        /// Old-layout packets leave Ver null and NumSong, FreeDisk, Index and TCPConnectionCount at
        /// zero, because only the V1.x branch fills them.
        /// </summary>
        public byte[] Ver { get; set; }
        public int NumSong { get; set; }
        public uint FreeDisk { get; set; }
        public int Index { get; set; }
        public int TCPConnectionCount { get; set; }
    }
}
