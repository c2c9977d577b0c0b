/*
 * Asks the user management service which copter control claims the current access token holds. It
 * posts the request to UserManagementUrl plus a fixed path through the shared Post helper.
 */
using PrireRa.Copter.ClientSdk.Extensions;
using PrireRa.Copter.ClientSdk.Model;
using PrireRa.Http.Common;
using PrireRa.Http.Common.Requests;
using PrireRa.Http.Common.Responses;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace PrireRa.Copter.ClientSdk
{
    /// <summary>
    /// 用户管理客户端
    /// </summary>
    public class UserManagementClient
    {
        /// <summary>
        /// 实例化用户管理客户端
        /// </summary>
        public UserManagementClient()
        {
            _client = new HttpClient();
        }

        private readonly HttpClient _client;

        /// <summary>
        /// 获取携带AccessToken拥有的权限信息
        /// </summary>
        /// <param name="request">请求数据</param>
        /// <returns></returns>
        public async Task<PrireRaResponse<IEnumerable<UserClaim>>> GetCopterControlsAsync(
            PrireRaRequest<EmptyData> request)
        {
            var url = InitializaConfiguration.UserManagementUrl + "/getcoptercontrols";
            // The reply's data is deserialized as a list of UserClaim, each holding a type, a
            // value and a properties map.
            return await _client.Post<EmptyData, IEnumerable<UserClaim>>(request, url);
        }
    }
}
