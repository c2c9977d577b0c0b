using PrireRa.Copter.ClientSdk.Extensions;
using PrireRa.Http.Common;
using PrireRa.Http.Common.Requests;
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace PrireRa.Copter.ClientSdk
{
    /// <summary>
    /// 用户心跳客户端（登录后保持用户在线）
    /// </summary>
    public class UserHeartbeatClient
    {
        private const int Interval = 2000;
        private readonly HttpClient _client;
        private CancellationTokenSource _cts;

        /// <summary>
        /// 心跳失败（与服务器断开）时调用的委托
        /// </summary>
        public event EventHandler Disconnected;

        /// <summary>
        /// 实例化用户心跳客户端
        /// </summary>
        public UserHeartbeatClient()
        {
            _client = new HttpClient();
        }

        /// <summary>
        /// 发送第一次心跳，成功后按间隔保持心跳
        /// </summary>
        public async Task<bool> StartHeartbeatAsync()
        {
            _cts?.Cancel();
            if (!await BeatAsync())
            {
                return false;
            }
            var cts = _cts = new CancellationTokenSource();
            _ = Task.Run(async () =>
            {
                while (true)
                {
                    try
                    {
                        await Task.Delay(Interval, cts.Token);
                    }
                    catch (TaskCanceledException)
                    {
                        break;
                    }
                    if (!await BeatAsync() && !cts.IsCancellationRequested)
                    {
                        cts.Cancel();
                        Disconnected?.Invoke(this, EventArgs.Empty);
                    }
                }
            });
            return true;
        }

        /// <summary>
        /// 停止心跳
        /// </summary>
        public async void StopHeartbeat()
        {
            if (_cts == null || _cts.IsCancellationRequested)
            {
                return;
            }
            _cts.Cancel();
            try
            {
                await _client.Post0(new PrireRaRequest<EmptyData>(), InitializaConfiguration.UserHeartbeatUrl + "/stopheartbeat");
            }
            catch (Exception e)
            {
                //忽略
                Console.WriteLine(e);
            }
        }

        private async Task<bool> BeatAsync()
        {
            try
            {
                var ret = await _client.Post<EmptyData, EmptyData>(new PrireRaRequest<EmptyData>(), InitializaConfiguration.UserHeartbeatUrl + "/heartbeat");
                return ret != null && ret.IsSucceeded;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
