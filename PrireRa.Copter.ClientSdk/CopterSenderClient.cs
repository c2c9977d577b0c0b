/*
 * Holds only an HttpClient created in its constructor and exposes no methods that send anything.
 */
using System.Net.Http;

namespace PrireRa.Copter.ClientSdk
{
    /// <summary>
    /// 飞机发送客户端
    /// </summary>
    public class CopterSenderClient
    {
        /// <summary>
        /// 实例化飞机发送客户端
        /// </summary>
        public CopterSenderClient()
        {
            _client = new HttpClient();
        }

        private readonly HttpClient _client;
    }
}
