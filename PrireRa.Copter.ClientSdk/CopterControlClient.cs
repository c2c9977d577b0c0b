/*
 * Sends copter control commands to the gateway. Each method appends a fixed path to
 * InitializaConfiguration.CopterGatewayUrl and posts the caller's request through the Post
 * extension. That extension serializes the request to JSON, attaches the shared bearer token and
 * deserializes the reply into a typed PrireRaResponse. Both the gateway URL and AccessToken are
 * static settings, so they must be set before any call. The methods keep no state of their own
 * besides the one HttpClient they share.
 */
using PrireRa.Copter.ClientSdk.DTO.Request;
using PrireRa.Copter.ClientSdk.DTO.Response;
using PrireRa.Copter.ClientSdk.Extensions;
using PrireRa.Copter.ClientSdk.Model;
using PrireRa.Http.Common;
using PrireRa.Http.Common.Requests;
using PrireRa.Http.Common.Responses;
using System.Net.Http;
using System.Threading.Tasks;

namespace PrireRa.Copter.ClientSdk
{
    /// <summary>
    /// 飞机控制客户端
    /// </summary>
    public class CopterControlClient
    {
        /// <summary>
        /// One HttpClient is created per instance and reused for every command it sends; Post0
        /// overwrites its default Authorization header on each call.
        /// </summary>
        private readonly HttpClient _client;

        /// <summary>
        /// 实例化飞机控制客户端
        /// </summary>
        public CopterControlClient()
        {
            _client = new HttpClient();
        }

        /// <summary>
        /// 连接保持（如果在30秒（默认值，可以通过飞机APP端的客户端设置来设定）的时间内没有收到控制端发出的连接保持信号，飞机结束被控状态，重新回到空闲状态。此方法会修改飞机APP的设置，详情参看飞机APP用户手册）
        /// </summary>
        /// <param name="request">请求数据</param>
        /// <returns></returns>
        public async Task<PrireRaResponse<EmptyData>> HeartbeatRequestAsync(PrireRaRequest<CopterRequestData> request)
        {
            // The URL is plain string concatenation, so a base ending in "/gw" gives
            // ".../gw/heartbeat", a trailing slash on the base would produce a double slash, and a
            // null base yields just "/heartbeat".
            var url = InitializaConfiguration.CopterGatewayUrl + "/heartbeat";
            return await _client.Post<CopterRequestData, EmptyData>(request, url);
        }

        /// <summary>
        /// 停止连接保持
        /// </summary>
        /// <param name="request">请求数据</param>
        /// <returns></returns>
        public async Task<PrireRaResponse<EmptyData>> StopHeartbeatAsync(PrireRaRequest<CopterRequestData> request)
        {
            var url = InitializaConfiguration.CopterGatewayUrl + "/stopheartbeat";
            return await _client.Post<CopterRequestData, EmptyData>(request, url);
        }

        /// <summary>
        /// 清空所有任务
        /// </summary>
        /// <param name="request">请求数据</param>
        /// <returns></returns>
        public async Task<PrireRaResponse<EmptyData>> ClearAllMissionsAsync(PrireRaRequest<CopterRequestData> request)
        {
            var url = InitializaConfiguration.CopterGatewayUrl + "/clearallmissions";
            return await _client.Post<CopterRequestData, EmptyData>(request, url);
        }

        /// <summary>
        /// 放弃被控状态
        /// </summary>
        /// <param name="request">请求数据</param>
        /// <returns></returns>
        public async Task<PrireRaResponse<CopterControlResponseData<ErrorCode>>> GiveUpControlAsync(PrireRaRequest<CopterIdListRequestData> request)
        {
            // Takes a list of copter ids and returns one entry per copter in Result, each pairing
            // a copter id with an ErrorCode.
            var url = InitializaConfiguration.CopterGatewayUrl + "/giveupcontrol";
            return await _client.Post<CopterIdListRequestData, CopterControlResponseData<ErrorCode>>(request, url);
        }

        /// <summary>
        /// 申请被控状态
        /// </summary>
        /// <param name="request">请求数据</param>
        /// <returns></returns>
        public async Task<PrireRaResponse<CopterControlResponseData<(ErrorCode, ApplyControlResult)>>> ApplyControlAsync(
            PrireRaRequest<ApplyControlRequestData> request)
        {
            // Newtonsoft maps a value tuple by its Item1 and Item2 members, so the reply must use
            // those names for the error code and the apply result of each copter.
            var url = InitializaConfiguration.CopterGatewayUrl + "/applycontrol";
            return await _client.Post<ApplyControlRequestData, CopterControlResponseData<(ErrorCode, ApplyControlResult)>>(request, url);
        }
    }
}
