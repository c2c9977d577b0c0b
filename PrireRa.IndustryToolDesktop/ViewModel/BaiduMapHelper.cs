/*
 * Gets location and IP data. GetAddressFromIP sends an IP to the Baidu Maps IP-location service
 * and turns the JSON reply into the nested AddressForQueryIPFromBaidu, content, address_detail and
 * point classes. GetIPAddress reads this machine's IPv4 address from DNS, and GetIP scrapes an
 * address from a web page. The three static methods share no state and can be called in any order.
 * The data classes only carry values, and their lowercase property names are what the serializer
 * matches against the reply's JSON keys.
 */
using System;
using System.IO;
using System.Net;
using System.Text;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    /// <summary>
    /// Root of the deserialized reply: status and address come from the top-level JSON keys, and
    /// content holds the nested location object.
    /// </summary>
    [Serializable]
    public class AddressForQueryIPFromBaidu
    {
        private string addressField;
        private content contentField;
        private string statusField;
        /// <remarks/>
        public string address
        {
            get { return this.addressField; }
            set { this.addressField = value; }
        }
        /// <remarks/>
        public content content
        {
            get { return this.contentField; }
            set { this.contentField = value; }
        }
        /// <remarks/>
        public string status
        {
            get { return this.statusField; }
            set { this.statusField = value; }
        }
    }
    /// <summary>
    /// Maps the reply's content object, whose nested address_detail and point objects become the
    /// classes below.
    /// </summary>
    [Serializable]
    public class content
    {
        private string addressField;
        private address_detail address_detailField;
        private point pointField;
        /// <remarks/>
        public string address
        {
            get { return this.addressField; }
            set { this.addressField = value; }
        }
        /// <remarks/>
        public address_detail address_detail
        {
            get { return this.address_detailField; }
            set { this.address_detailField = value; }
        }
        /// <remarks/>
        public point point
        {
            get { return this.pointField; }
            set { this.pointField = value; }
        }
    }
    [Serializable]
    public class address_detail
    {
        private string cityField;
        private string city_codeField;
        private string districtField;
        private string provinceField;
        private string streetField;
        private string street_numberField;
        /// <remarks/>
        public string city
        {
            get { return this.cityField; }
            set { this.cityField = value; }
        }
        /// <remarks/>
        public string city_code
        {
            get { return this.city_codeField; }
            set { this.city_codeField = value; }
        }
        /// <remarks/>
        public string district
        {
            get { return this.districtField; }
            set { this.districtField = value; }
        }
        /// <remarks/>
        public string province
        {
            get { return this.provinceField; }
            set { this.provinceField = value; }
        }
        /// <remarks/>
        public string street
        {
            get { return this.streetField; }
            set { this.streetField = value; }
        }
        /// <remarks/>
        public string street_number
        {
            get { return this.street_numberField; }
            set { this.street_numberField = value; }
        }
    }
    /// <summary>
    /// Coordinates are held as strings, so callers must parse x and y before using them as numbers.
    /// </summary>
    [Serializable]
    public class point
    {
        private string xField;
        private string yField;
        /// <remarks/>
        public string x
        {
            get { return this.xField; }
            set { this.xField = value; }
        }
        /// <remarks/>
        public string y
        {
            get { return this.yField; }
            set { this.yField = value; }
        }
    }
    public class BaiduMapHelper
    {
        public static string GetIPAddress()
        {
            string IpAddress = string.Empty;
            System.Net.IPAddress[] arrIpAddress = System.Net.Dns.GetHostEntry(System.Net.Dns.GetHostName()).AddressList;
            foreach (IPAddress ip in arrIpAddress)
            {

                // Comparing the enum's name means only IPv4 entries match and IPv6 entries are
                // skipped.
                if (ip.AddressFamily.ToString() == "InterNetwork")//IPv4地址
                {
                    // Later matches overwrite earlier ones, so with several IPv4 addresses the
                    // last one in the DNS list wins.
                    IpAddress = ip.ToString();
                }
            }
            // Stays empty when the host resolves to no IPv4 address.
            return IpAddress;
        }
        public static string GetIP()
        {
            string tempip = "";
            try
            {

                WebRequest wr = WebRequest.Create("http://ip.chinaz.com/getip.aspx");

                Stream s = wr.GetResponse().GetResponseStream();

                StreamReader sr = new StreamReader(s, Encoding.Default);

                string all = sr.ReadToEnd(); //读取网站的数据

                // Adding 4 skips the four-character marker so start sits just after the opening
                // quote; for a body containing ip:'abc', start lands on a and end on the quote
                // after c, giving abc.
                int start = all.IndexOf("ip:'") + 4;

                int end = all.IndexOf("',", start);

                tempip = all.Substring(start, end - start);

                sr.Close();

                s.Close();

            }
            catch
            {
            }
            // Any failure in the request, the read or the Substring call leaves tempip empty, so
            // an empty string is returned.
            return tempip;
        }
        /// <summary>
        /// 通过IP获取地址
        /// </summary>
        /// <param name="ipAddress"></param>
        /// <returns></returns>
        public static AddressForQueryIPFromBaidu GetAddressFromIP(string ipAddress)
        {
            // Access key sent with each request as the ak query parameter.
            string ak = "YOUR_BAIDU_MAP_AK";

            // Unlike GetIP, nothing here catches exceptions, so a failed connection or an HTTP
            // error status surfaces to the caller.
            Stream st = ((System.Net.HttpWebResponse)(((System.Net.HttpWebRequest)(System.Net.WebRequest.Create($"http://api.map.baidu.com/location/ip?ak={ak}&ip={ipAddress}&coor=bd09ll"))).GetResponse())).GetResponseStream();
            StreamReader sr = new StreamReader(st, System.Text.Encoding.GetEncoding("utf-8"));
            string strSource = sr.ReadToEnd();
            sr.Close();
            sr.Dispose();
            st.Close();
            System.Web.Script.Serialization.JavaScriptSerializer jsonSerializer = new System.Web.Script.Serialization.JavaScriptSerializer();
            // A reply without a content object leaves that property null, so check status and
            // content before reading address_detail or point.
            return jsonSerializer.Deserialize<AddressForQueryIPFromBaidu>(strSource);
        }
    }
}
