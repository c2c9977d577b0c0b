/*
 * Reports drone flights to a remote service. VerifyAsync registers a flight, and take-off, land
 * and track messages follow. Each message is built as a payload dictionary, signed into a JWT by
 * DoPostToUCloud and posted as a form field. A reply is parsed by ConvertToResult and accepted
 * only when its msg_id matches the expected reply code; the reply's token then replaces _token,
 * which every later message sends. Exceptions from the network or parsing all become
 * APIResult.NoResponsed.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PrireRa.CommercialServices.Models;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.Helpers;
using JWT;
using JWT.Algorithms;
using JWT.Serializers;

namespace PrireRa.IndustryToolDesktop.Managers
{
    public class UCloudHttpAPI
    {
        /// <summary>
        /// Session token from the last accepted reply. It is null until a reply arrives, so
        /// VerifyAsync has to succeed before take-off, land and track messages carry a token.
        /// </summary>
        private string _token;

        /// <summary>
        /// Sends message 11 with the flight id and a timestamp in milliseconds since the Unix epoch
        /// in UTC.
        /// </summary>
        public async Task<APIResult> VerifyAsync(string flightId)
        {
            Dictionary<string, object> payload = new Dictionary<string, object>()
            {
                { "alg", "HS256"},
                { "msg_data", new Dictionary<string, object>()
                {
                    { "msg_id", 11 },
                    { "flight_id", flightId },
                    { "GPS_timestamp", (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds }
                } }
            };
            try
            {
                var response = await DoPostToUCloud(ConfigHelper.ReadKeyValue("UCloudVerifyUrl", "https://flight-verify.example/uVerify"), payload);
                var content = await response.Content.ReadAsStringAsync();
                var result = ConvertToResult(content);
                // Here the reply code is the request code plus one (11 to 12), while the other
                // messages expect plus ten. A success value of 0 means verified; any other value
                // means rejected.
                if (result != null && result.MsgId == 12)
                {
                    _token = result.Identity;
                    return result.Success == 0 ? APIResult.SuccessedToVerify : APIResult.FailedToVerify;
                }
                return APIResult.NoResponsed;
            }
            catch (Exception ex)
            {
                return APIResult.NoResponsed;
            }
        }

        public async Task<APIResult> SendTakingOffInfoAsync(string droneRegId)
        {
            // Take-off is message 21, so SendInfoAsync accepts only reply 31.
            return await SendInfoAsync(droneRegId, 21, "uTakeOff");
        }

        public async Task<APIResult> SendLandInfoAsync(string droneRegId)
        {
            // Land is message 22, so SendInfoAsync accepts only reply 32.
            return await SendInfoAsync(droneRegId, 22, "uLand");
        }

        /// <summary>
        /// Sends one position sample as message 23, scaling each input to an integer. For example,
        /// lng 116.5 becomes 1165000000, alt 12.5 becomes 12500, head 90 becomes 900 and speed 5
        /// becomes 500.
        /// </summary>
        public async Task<APIResult> SendTackInfoAsync(string droneRegId, double lng, double lat, float alt, int gpsAlt, int head, int pitch, int roll, int speed)
        {
            // The registration id is right-padded with spaces to 13 characters; longer ids are
            // left as they are. GPS_timestamp here counts milliseconds since local midnight, not
            // the epoch value VerifyAsync sends.
            Dictionary<string, object> payload = new Dictionary<string, object>()
            {
                { "alg", "HS256"},
                { "token", _token },
                { "msg_data", new Dictionary<string, object>()
                {
                    { "msg_id", 23 },
                    { "drone_reg_id", droneRegId.PadRight(13, ' ') },
                    { "GPS_timestamp", (long)(DateTime.Now.TimeOfDay.TotalMilliseconds) },
                    { "longitude", (int)(lng * 10000000) },
                    { "latitude", (int)(lat * 10000000) },
                    { "altitude", (int)(alt * 1000) },
                    { "GPS_altitude", gpsAlt * 1000 },
                    { "angle", head * 10 },
                    { "pitch", pitch * 10 },
                    { "roll", roll * 10 },
                    { "speed", speed * 100 }
                } }
            };
            try
            {
                var response = await DoPostToUCloud(ConfigHelper.ReadKeyValue("UCloudTrackUrl", "https://flight-track.example") + "/uTrack", payload);
                // An Unauthorized status is returned as FailedToVerify without reading the body.
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return APIResult.FailedToVerify;
                }
                var content = await response.Content.ReadAsStringAsync();
                var result = ConvertToResult(content);
                // Track replies carry msg_id 33. An accepted reply always yields
                // SuccessedToVerify, whatever its success field says.
                if (result != null && result.MsgId == 33)
                {
                    _token = result.Identity;
                    return APIResult.SuccessedToVerify;
                }
                return APIResult.NoResponsed;
            }
            catch (Exception ex)
            {
                return APIResult.NoResponsed;
            }
        }

        /// <summary>
        /// Shared sender for take-off and land. It posts to the track base URL plus subSite and
        /// accepts only a reply whose msg_id is msgId + 10. A success value of 0 maps to Successed,
        /// and any other value maps to Failed.
        /// </summary>
        private async Task<APIResult> SendInfoAsync(string droneRegId, int msgId, string subSite)
        {
            Dictionary<string, object> payload = new Dictionary<string, object>()
            {
                { "alg", "HS256"},
                { "token", _token },
                { "msg_data", new Dictionary<string, object>()
                {
                    { "msg_id", msgId },
                    { "drone_reg_id", droneRegId.PadRight(13, ' ') },
                    { "GPS_timestamp", (long)(DateTime.Now.TimeOfDay.TotalMilliseconds) }
                } }
            };

            try
            {
                var response = await DoPostToUCloud(ConfigHelper.ReadKeyValue("UCloudTrackUrl", "https://flight-track.example") + $"/{subSite}", payload);
                var content = await response.Content.ReadAsStringAsync();
                var result = ConvertToResult(content);
                if (result != null && result.MsgId == msgId + 10)
                {
                    _token = result.Identity;
                    return result.Success == 0 ? APIResult.Successed : APIResult.Failed;
                }
                return APIResult.NoResponsed;
            }
            catch (Exception ex)
            {
                return APIResult.NoResponsed;
            }
        }

        private async Task<HttpResponseMessage> DoPostToUCloud(string url, object payload)
        {
            // The payload is serialized with Json.NET and signed with HMAC-SHA256 using a key
            // fixed in code. The resulting JWT string is posted as the single form field "msg".
            var encodedPayload = new JwtEncoder(new HMACSHA256Algorithm(), new JsonNetSerializer(), new JwtBase64UrlEncoder()).Encode(payload, "YOUR_JWT_SECRET");
            var content = new FormUrlEncodedContent(new Dictionary<string, string>
            {
                { "msg", encodedPayload }
            });
            // Each call builds a new handler and client that accept gzip-compressed replies. The
            // client is disposed when the method returns.
            var httpClientHandler = new HttpClientHandler() { AutomaticDecompression = DecompressionMethods.GZip };
            using (var client = new HttpClient(httpClientHandler))
            {
                var response = await client.PostAsync(url, content);
                return response;
            }
        }

        /// <summary>
        /// Returns null for an empty body. Otherwise it reads msg_id, plus success and token only
        /// when they are present. A body that is not JSON or lacks msg_id throws, and the callers
        /// turn that into NoResponsed.
        /// </summary>
        private ResponseResult ConvertToResult(string content)
        {
            if (!string.IsNullOrEmpty(content))
            {
                var result = new ResponseResult();
                var jsonObj = JObject.Parse(content.ToString());
                result.MsgId = jsonObj["msg_id"].Value<int>();
                if (jsonObj["success"] != null)
                {
                    result.Success = jsonObj["success"].Value<int>();
                }
                if (jsonObj["token"] != null)
                {
                    result.Identity = jsonObj["token"].Value<string>();
                }
                return result;
            }
            return null;
        }
    }
}
