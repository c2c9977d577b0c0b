/*
 * Turns a latitude/longitude pair into a formatted street address by sending a blocking GET to the
 * AMap (Gaode) regeo web service and parsing its JSON reply. The base URL is read from appSettings
 * once, when the type is first used, and every failure path returns null.
 */
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Net;
using System.Runtime.CompilerServices;
using System.Text;

namespace PrireRa.IndustryToolDesktop.Helpers
{
    public static class AMapLocationHelper
    {
        /// <summary>
        /// 高德Web服务地址(appSettings "AMapRestApiUrl")
        /// </summary>
        public static string RestApiUrl { get; set; } = System.Configuration.ConfigurationManager.AppSettings["AMapRestApiUrl"] ?? "http://restapi.amap.com";

        /// <summary>
        /// Get location description by latitude and longitude
        /// </summary>
        /// <param name="lat"></param>
        /// <param name="lng"></param>
        /// <param name="timeoutMillSec"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetLocationName(double lat, double lng, int timeoutMillSec)
        {
            // Longitude goes before latitude in the location parameter, and InvariantCulture keeps
            // a '.' decimal point: lat 39.9 and lng 116.4 give location=116.4,39.9.
            HttpWebRequest httpWebRequest = WebRequest.Create(String.Format(System.Globalization.CultureInfo.InvariantCulture, RestApiUrl + "/v3/geocode/regeo?output=json&location={0},{1}&key={2}&radius=300&extensions=all", lng, lat, "YOUR_AMAP_API_KEY")) as HttpWebRequest;
            httpWebRequest.Method = "GET";
            httpWebRequest.UserAgent = "MyGcsApp";
            httpWebRequest.KeepAlive = false;
            // The Host header stays restapi.amap.com even when RestApiUrl points to another base
            // address.
            httpWebRequest.Host = "restapi.amap.com";
            httpWebRequest.Accept = "application/jsonp,application/json";
            // The same limit covers getting the response and reading its body.
            httpWebRequest.Timeout = timeoutMillSec;       //设置发送Http request的超时值
            httpWebRequest.ReadWriteTimeout = timeoutMillSec;   //设置读取http Response返回的时候的超时值
            try
            {
                // A non-200 status, a timeout, bad JSON or a missing regeocode object all end at
                // the null return below, so callers must check for null.
                HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                if (httpWebResponse.StatusCode == HttpStatusCode.OK)
                {
                    using (Stream responseStream = httpWebResponse.GetResponseStream())
                    {
                        using (StreamReader reader = new StreamReader(responseStream, Encoding.UTF8))
                        {
                            var content = reader.ReadToEnd().ToString();
                            JObject jObject = JObject.Parse(content);
                            // The status field is converted to int, and only 1 leads on to reading
                            // regeocode.formatted_address.
                            int code = jObject.Value<int>("status");
                            if (code == 1)
                            {
                                return jObject["regeocode"].Value<string>("formatted_address");
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return null;
        }
    }
}
