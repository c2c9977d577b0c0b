/*
 * Replays a recorded byte stream from a file as if it were a live connection. OpenAsync loads the
 * file's records into memory, and ReadAsync then hands their bytes back to callers, waiting
 * between records for the time gap stored in the file. Play and Pause drive a shared
 * ManualResetEventSlim and the play State, and ReadAsync checks both before each record, so a seek
 * passed to Play takes effect when reading resumes. OpenAsync must succeed before reads return
 * data, and Close cancels the token that a blocked reader waits on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PrireRa.Communication;
using GalaSoft.MvvmLight;

namespace PrireRa.IndustryToolDesktop.Managers
{
    /// <summary>
    /// 回放通讯
    /// </summary>
    public class PlaybackConnection : IConnection
    {
        /// <summary>
        /// Created anew by each OpenAsync; Close cancels it, which stops file loading and makes a
        /// ReadAsync blocked on the pause signal throw OperationCanceledException.
        /// </summary>
        private CancellationTokenSource _cts;

        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime StartTime { get; protected set; }

        /// <summary>
        /// Index of the next record to send; it equals MaxPosition once the whole buffer has been
        /// read.
        /// </summary>
        private int _position = 0;

        /// <summary>
        /// 回放进度（缓存索引）
        /// </summary>
        public int Posision
        {
            get => _position;
            set
            {
                // Raises PositionChanged only on a real change, so assigning the same index twice
                // notifies once.
                if (value != _position)
                {
                    _position = value;
                    PositionChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// 回放进度最大值
        /// </summary>
        public int MaxPosition { get; protected set; } = 0;

        /// <summary>
        /// 自动回放
        /// </summary>
        public bool AutoPlay { get; set; } = false;

        /// <summary>
        /// 否已经打开连接
        /// </summary>
        public bool IsOpen { get; protected set; } = false;

        /// <summary>
        /// 建议的Id(通常情况下是飞机序列号)
        /// </summary>
        public string SuggestedId => "Playback";

        /// <summary>
        /// 建议的连接名称(通常情况下是飞机名称或者序列号)
        /// </summary>
        public string SuggestedName => "Playback";

        /// <summary>
        /// 回放文件名
        /// </summary>
        public string FileName { protected get; set; } = null;

        /// <summary>
        /// 回放状态
        /// </summary>
        public PlaybackPlayState State
        {
            get => _state;
            set
            {
                // Like Posision, PlayStateChanged fires only when the state actually differs.
                if (value != _state)
                {
                    _state = value;
                    PlayStateChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// 按20ms划分读取的位置索引
        /// </summary>
        private readonly List<BufferItem> BufferList = new List<BufferItem>();

        /// <summary>
        /// 控制暂停和恢复的信号量
        /// </summary>
        private readonly ManualResetEventSlim _pauseSignal = new ManualResetEventSlim(false);

        private readonly CancellationTokenSource _ctsPlaying;

        /// <summary>
        /// 当前索引位置
        /// </summary>
        private int _currentPosition = 0;

        /// <summary>
        /// 当前偏移
        /// </summary>
        public int CurrDataOffset { get; set; } = 0;

        /// <summary>
        /// 是否正在触发接收数据事件
        /// </summary>
        public bool IsRaisedReceivedDataEvent { get; set; } = false;

        /// <summary>
        /// 异常事件
        /// </summary>
        public event EventHandler<ExceptionThrownEventArgs> ExceptionThrown;

        /// <summary>
        /// 索引变化事件
        /// </summary>
        public event EventHandler PositionChanged;

        /// <summary>
        /// 播放状态事件
        /// </summary>
        public event EventHandler PlayStateChanged;

        private PlaybackPlayState _state;

        /// <summary>
        /// 接收飞机数据事件
        /// </summary>
        public event EventHandler<MavlinkDataEventArgs> ReceivedMavlinkData;

        /// <summary>
        /// 打开连接
        /// </summary>
        /// <returns></returns>
        public async Task OpenAsync()
        {
            try
            {
                BufferList.Clear();

                _cts = new CancellationTokenSource();

                // The file name must have at least three space-separated parts, the third an
                // integer; otherwise the index or parse exception goes to ExceptionThrown and
                // IsOpen is left unchanged.
                string[] ss = Path.GetFileNameWithoutExtension(FileName).Split(' ');
                string senderSn = ss[0];
                string timeStamp = ss[1].Replace('-', ':');
                int version = int.Parse(ss[2]);

                bool succe = false;
                using (var fs = new FileStream(FileName, FileMode.Open, FileAccess.Read))
                {
                    // The file starts with 8 bytes of DateTime ticks, then records of a 4-byte
                    // millisecond time, a 4-byte length and that many data bytes, all read in
                    // BitConverter's machine byte order.
                    var bs = new byte[8];
                    await fs.ReadAsync(bs, 0, bs.Length);
                    this.StartTime = BytesToDateTime(bs, 0);

                    bs = new byte[4];
                    while (true)
                    {
                        int readed = 0;
                        readed = await fs.ReadAsync(bs, 0, 4, _cts.Token);
                        if (readed == 4)
                        {
                            int msec = BitConverter.ToInt32(bs, 0);

                            readed = await fs.ReadAsync(bs, 0, 4, _cts.Token);
                            if (readed == 4)
                            {
                                int len = BitConverter.ToInt32(bs, 0);
                                // Rejects a negative length or one longer than the rest of the
                                // file before allocating, so a corrupt length cannot request a
                                // huge array.
                                if (len < 0 || len > fs.Length - fs.Position)
                                {
                                    throw new InvalidDataException("Playback file is broken. Invalid record length.");
                                }
                                byte[] data = new byte[len];
                                readed = await fs.ReadAsync(data, 0, len, _cts.Token);
                                if (readed == len)
                                {
                                    BufferList.Add(new BufferItem()
                                    {
                                        MillSec = msec,
                                        Data = data
                                    });
                                    // Once one record has been stored succe stays true, so a later
                                    // short read only drops the trailing bytes instead of raising
                                    // an error.
                                    succe = true;
                                }
                            }
                        }
                        else if (readed == 0)
                        {
                            // End of file leaves the loop before the succe check, so a file with
                            // no records ends quietly with IsOpen false and no ExceptionThrown.
                            break;
                        }

                        // Reached only when the first record is incomplete, since succe becomes
                        // true with the first full record.
                        if (!succe)
                        {
                            ExceptionThrown?.Invoke(this, new ExceptionThrownEventArgs(new Exception("Playback file is broken." +
                                " Finished Reading, but got nothing.")));
                            break;
                        }
                    }
                }
                IsOpen = succe;

                if (succe)
                {
                    // MaxPosition is the record count; positions run from 0 up to this value,
                    // which marks the end.
                    MaxPosition = BufferList.Count;
                    Posision = 0;
                    _currentPosition = 0;
                    CurrDataOffset = 0;
                    // With AutoPlay the signal is set and State is Playing, so the first ReadAsync
                    // starts at record 0 without the Paused branch; otherwise readers block until
                    // Play.
                    if (AutoPlay)
                    {
                        _pauseSignal.Set();
                        State = PlaybackPlayState.Playing;
                    }
                    else
                    {
                        _pauseSignal.Reset();
                        State = PlaybackPlayState.Paused;
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionThrown?.Invoke(this, new ExceptionThrownEventArgs(ex));
            }
        }

        /// <summary>
        /// 关闭连接
        /// </summary>
        public void Close()
        {
            // Cancelling _cts releases any reader blocked in the pause wait.
            _cts?.Cancel();
            _ctsPlaying?.Cancel();
            BufferList.Clear();
            IsOpen = false;
            State = PlaybackPlayState.Stopped;
        }

        /// <summary>
        /// 读取数据（按实际偏移，按50Hz速度）
        /// </summary>
        public async Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken token)
        {
            // So 0 means either closed or every record already sent.
            if (IsOpen == false) return 0;
            int n = 0;
            while (_currentPosition < this.BufferList.Count)
            {
                // Blocks the calling thread, not just the task, until Play or AutoPlay sets the
                // signal or Close cancels the token.
                _pauseSignal.Wait(_cts.Token);
                // State is still Paused right after Play, so this pass applies the seek: it adopts
                // Posision and drops the partial offset only when the index moved, so resuming at
                // the same record continues mid-record.
                if (State == PlaybackPlayState.Paused)
                {
                    State = PlaybackPlayState.Playing;
                    if (_currentPosition != this.Posision) CurrDataOffset = 0;
                    _currentPosition = this.Posision;
                    continue;
                }
                var bs = BufferList[_currentPosition].Data;
                // Paces output at the start of each record after the first by the recorded gap,
                // e.g. records stamped 100 and 120 ms wait 20 ms; zero or negative gaps send at
                // once.
                if (CurrDataOffset == 0 && _currentPosition > 0)
                {
                    int time = BufferList[_currentPosition].MillSec - BufferList[_currentPosition - 1].MillSec;
                    if (time >= 1)
                    {
                        await Task.Delay(time).ConfigureAwait(false);
                    }
                }
                int d = 0;
                // The rest of the current record covers the request: copy count bytes and return,
                // advancing to the next record only if this one is exhausted.
                if (bs.Length - CurrDataOffset >= count)
                {
                    Buffer.BlockCopy(bs, CurrDataOffset, buffer, offset, count);
                    CurrDataOffset += count;
                    if (CurrDataOffset >= bs.Length)
                    {
                        CurrDataOffset = 0;
                        _currentPosition++;
                        Posision = _currentPosition;
                    }
                    n += count;
                    break;
                }
                else
                {
                    // The request is larger than what remains: copy the remainder and continue
                    // with the next record, e.g. count 10 with 6 bytes left copies 6, then 4 from
                    // the next record, returning 10 unless the records run out first.
                    d = bs.Length - CurrDataOffset;
                    count -= d;
                    n += d;
                    Buffer.BlockCopy(bs, CurrDataOffset, buffer, offset, d);
                    offset += d;
                    CurrDataOffset = 0;
                    _currentPosition++;
                    Posision = _currentPosition;
                }
            }

            return n;
        }

        public async Task WriteAsync(byte[] buffer, int offset, int count)
        {

        }

        /// <summary>
        /// 开始播放
        /// </summary>
        public void Play(int? posistion = null)
        {
            // Has effect only while Paused; the optional index is applied by ReadAsync when it
            // wakes, and State switches to Playing there, not here.
            if (State == PlaybackPlayState.Paused)
            {
                if (posistion != null)
                {
                    Posision = posistion.Value;
                }
                _pauseSignal.Set();
            }
        }

        /// <summary>
        /// 暂停播放
        /// </summary>
        public void Pause()
        {
            // A reader stops at its next pause wait, after finishing the chunk or delay it is
            // already in.
            _pauseSignal.Reset();
            State = PlaybackPlayState.Paused;
        }

        /// <summary>
        /// 字节数组中的Ticks转换为DateTime时间
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        private static DateTime BytesToDateTime(byte[] bytes, int offset)
        {
            // Null bytes or ticks outside DateTime's range give default instead of throwing.
            if (bytes is null)
                return default;
            long res = BitConverter.ToInt64(bytes, offset);
            if (res >= DateTime.MaxValue.Ticks || res <= DateTime.MinValue.Ticks)
                return default;
            return new DateTime(res);
        }

    }

    /// <summary>
    /// 缓存项
    /// </summary>
    class BufferItem
    {
        /// <summary>
        /// 时刻（毫秒）
        /// </summary>
        public int MillSec { get; set; }

        /// <summary>
        /// 数据内容
        /// </summary>
        public byte[] Data { get; set; }
    }
}
