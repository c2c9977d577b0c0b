/*
 * Describes one service endpoint: a display name, per-culture names, feature flags, an Authority
 * that holds login-related URLs and suffixes, and the image and data-forwarding server addresses.
 * Only Name raises change notification; the other properties are plain auto-properties, so bound
 * UI does not refresh when they change.
 */
using GalaSoft.MvvmLight;
using System.Collections.Generic;

namespace PrireRa.IndustryToolDesktop.Models
{
    public class ServiceNode:ObservableObject
    {
        /// <summary>
        /// Scheme of an image server URL format played over RTMP / over RTSP (TCP).
        /// </summary>
        public const string RTMP_SCHEME = "rtmp://";
        public const string RTSP_TCP_SCHEME = "rtsp://";

        private string _Name;

        public string Name
        {
            get { return _Name; }
            set 
            {
                Set(nameof(Name), ref _Name, value); 
            }
        }

        /// <summary>
        /// Get-only and created in the constructor, so it is never null; callers add entries to it
        /// rather than replace it.
        /// </summary>
        public Dictionary<string,string> CultureNames { get;}

        public string No { get; set; }

        public bool IsForAAV { get; set; }
        public bool IsEnabled { get; set; }
        public bool IsNeedForLogin { get; set; }

        public Authority Authority { get; set; }

        public string ExtranetServer { get; set; }
        /// <summary>
        /// The RTMP_SCHEME and RTSP_TCP_SCHEME constants above mark which protocol a format string
        /// uses.
        /// </summary>
        public string ImageServerURLFormat { get; set; }

        public string ImageServerURLFormat2 { get; set; }
        public string DataForwardingServerURL { get; set; }

        public bool IsDFSSupportedMultiDevices { get; set; }

        public ServiceNode()
        {
            CultureNames = new Dictionary<string, string>();
        }
    }

    /// <summary>
    /// A plain class without change notification, holding a base URL and suffixes for logout,
    /// heartbeat, status, gateway and user-management endpoints.
    /// </summary>
    public class Authority
    {
        public string AuthorityScope { get; set; }
        public string AuthorityUrl { get; set; }
        public string LogoutURLSuffix { get; set; }
        public string UserHeartbeatUrlSuffix { get; set; }

        public string CopterStatusUrlSuffix { get; set; }

        public string CopterGatewayUrlUrlSuffix { get; set; }


        public string UserManagementUrlSuffix { get; set; }
    }
}
