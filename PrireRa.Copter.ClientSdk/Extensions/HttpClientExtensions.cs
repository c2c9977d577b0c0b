/*
 * Sends SDK requests as JSON POSTs carrying the shared bearer token. Post0 does the HTTP work and
 * returns the body text. Post wraps Post0 and deserializes that text into PrireRaResponse<T>,
 * while the status poller calls Post0 directly so it can parse the JSON itself.
 */
using PrireRa.Copter.ClientSdk.DTO.Request;
using PrireRa.Http.Common;
using PrireRa.Http.Common.Requests;
using PrireRa.Http.Common.Responses;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace PrireRa.Copter.ClientSdk.Extensions
{
    /// <summary>
    /// HttpClient扩展
    /// </summary>
    public static class HttpClientExtensions
    {
        /// <summary>
        /// Post请求
        /// </summary>
        /// <typeparam name="TRequestDataType">请求数据类型</typeparam>
        /// <typeparam name="TResponseDataType">响应数据类型</typeparam>
        /// <param name="client">Http客户端</param>
        /// <param name="request">请求</param>
        /// <param name="url">请求地址</param>
        /// <returns></returns>
        public static async Task<PrireRaResponse<TResponseDataType>> Post<TRequestDataType, TResponseDataType>(this HttpClient client, PrireRaRequest<TRequestDataType> request, string url)
            where TResponseDataType : class
            where TRequestDataType : class
        {
            return JsonConvert.DeserializeObject<PrireRaResponse<TResponseDataType>>(await Post0(client, request, url));
        }

        /// <summary>
        /// Post请求
        /// </summary>
        /// <typeparam name="TRequestDataType"></typeparam>
        /// <param name="client"></param>
        /// <param name="request"></param>
        /// <param name="url"></param>
        /// <returns></returns>
        public static async Task<string> Post0<TRequestDataType>(this HttpClient client, PrireRaRequest<TRequestDataType> request, string url)
            where TRequestDataType : class
        {
            var req = new HttpRequestMessage();
            var data = new StringContent(JsonConvert.SerializeObject(request));
            // The token is set on the client's default headers, so it applies to every later
            // request through this HttpClient. It is read from InitializaConfiguration on each
            // call, so a refreshed token is used from the next post onward.
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", InitializaConfiguration.AccessToken);
            // StringContent defaults to text/plain; only the media type is replaced here, and its
            // charset is kept.
            data.Headers.ContentType.MediaType = "application/json";
            req.Content = data;
            req.Method = HttpMethod.Post;
            req.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            req.RequestUri = new Uri(url, UriKind.RelativeOrAbsolute);
            // ResponseHeadersRead lets the call return once the headers arrive; the body is read
            // afterwards.
            var response = await client.SendAsync(req, HttpCompletionOption.ResponseHeadersRead).ConfigureAwait(false);
            req.Dispose();
            // A non-success status throws HttpRequestException before the body is read, so callers
            // never receive error bodies.
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadAsStringAsync().ConfigureAwait(false);
        }
    }
}
