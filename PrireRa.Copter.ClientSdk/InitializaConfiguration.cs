/*
 * Holds the static settings that every client reads, namely the access token and the base URL of
 * each service, and fetches a token from an OpenID Connect authority. GetAccessTokenAsync reads
 * the discovery document to find the token endpoint, then requests a token with the resource-owner
 * password grant. Discovery and token errors are reported in the returned tuple. The token is not
 * stored: the caller must assign it to AccessToken, and set the URLs, before using any client.
 */
using IdentityModel.Client;
using System.Net.Http;
using System.Threading.Tasks;

namespace PrireRa.Copter.ClientSdk
{
    /// <summary>
    /// 飞机sdk初始化配置
    /// </summary>
    public static class InitializaConfiguration
    {
        /// <summary>
        /// 无人机云平台分配的客户端："clientSecret|clientId"
        /// </summary>
        public const string HOST = "secret|xgcs";

        /// <summary>
        /// 客户端名称（飞机状态）
        /// </summary>
        public const string GWS_STATUS_XGCS_CLIENT = "xgcs";

        /// <summary>
        /// 控制权限属性：飞机id
        /// </summary>
        public const string KEY_UUID_OF_DEVICE = "uuid_of_device";

        /// <summary>
        /// 控制权限属性：控制级别
        /// </summary>
        public const string KEY_CONTROL_LEVEL = "control_level";

        /// <summary>
        /// access_token
        /// </summary>
        public static string AccessToken { get; set; }

        /// <summary>
        /// 飞机状态Url
        /// </summary>
        public static string StatusUrl { get; set; }

        /// <summary>
        /// 飞机网关Url
        /// </summary>
        public static string CopterGatewayUrl { get; set; }

        /// <summary>
        /// 用户心跳Url
        /// </summary>
        public static string UserHeartbeatUrl { set; get; }

        /// <summary>
        /// 用户管理Url
        /// </summary>
        public static string UserManagementUrl { set; get; }

        /// <summary>
        /// 获取access_token
        /// （方式：用户名密码模式。使用broker，提供账号密码 ,如果需要其他模式认证，请参考官方文档http://docs.identityserver.io/en/latest/topics/client_credentials.html）
        /// </summary>
        /// <param name="authorityUrl">broker地址</param>
        /// <param name="clientId">无人机云平台分配的clientId</param>
        /// <param name="clientPassword">无人机云平台分配的clientSecret</param>
        /// <param name="userName">broker注册的用户名</param>
        /// <param name="password">broker注册的密码</param>
        /// <param name="scopes">用户权限的申请列表:user_management,copter_gateway,copter_sender,copter_status,user_heartbeat</param>
        /// <returns></returns>
        public static async Task<(string AccessToken, bool IsError, string Error)> GetAccessTokenAsync(string authorityUrl, string clientId, string clientPassword, string userName, string password, string scopes)
        {
            // A new HttpClient is made on each call and is separate from the service clients, so
            // it carries no bearer header.
            var client = new HttpClient();
            var disco = await client.GetDiscoveryDocumentAsync(
                new DiscoveryDocumentRequest
                {
                    Address = authorityUrl
                });
            // Stops before the token request when discovery fails; for example, a wrong
            // authorityUrl returns (null, true, the error text).
            if (disco.IsError)
            {
                return (null, true, disco.Error);
            }

            // Uses the endpoint found by discovery, so the token URL never has to be configured.
            var response = await client.RequestPasswordTokenAsync(
                new PasswordTokenRequest
                {
                    Address = disco.TokenEndpoint,
                    ClientId = clientId,
                    ClientSecret = clientPassword,
                    Scope = scopes,
                    UserName = userName,
                    Password = password
                });

            if (response.IsError)
            {
                return (null, true, response.Error);
            }

            // On success, IsError is false and Error is null.
            return (response.AccessToken, false, null);
        }
    }
}
