/*
 * Builds a video stream URL for a load-device camera and hands it to a process-hosted player.
 * TryInit first asks IsConnectedExtranetServer whether a forwarding server is reachable. If one
 * is, the URL comes from the server node's image URL format filled with the copter's request ID.
 * If not, an RTSP URL is built from the device address that TryGetDevicePreIP derives using
 * _ipLastNum. The URL is kept in _strUrl so that RefreshImageAsync can restart playback by
 * clearing and re-assigning the player's Source. The player host is an FFPlayPlayerHost, and the
 * filename handler points rtsp, http and https URLs at ffplay.exe in the application base
 * directory.
 */
using PrireRa.ImageControl;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.ImagePlayer;
using PrireRa.IndustryToolDesktop.Models;
using ExifLib;
using GalaSoft.MvvmLight.CommandWpf;
using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    public class Viewpro30XZoomCameraControlViewModel: ZoomCameraControlViewModelBase
    {
        protected string _strUrl;
        /// <summary>
        /// Set at the start of TryInit and chooses which URL branch is used.
        /// </summary>
        private bool _isConnectedServer;
        // Methods
        public Viewpro30XZoomCameraControlViewModel(SynchronizationContext uiContext, PrireRa.Copters.EHCopter.LoadDevice loadDevice) :
            base(uiContext, loadDevice)
        {
            // Passed to TryGetDevicePreIP to form the device address when no extranet server is
            // connected.
            this._ipLastNum = 18;
        }
       
        public override async Task<bool> TryInit(CopterModel copterModel, CancellationToken token)
        {
            ServiceNode serviceNode;
            this._isConnectedServer = this.IsConnectedExtranetServer(copterModel, out serviceNode);
            // If base initialisation fails, TryInit returns before any URL is built, so _strUrl is
            // left as it was.
            if (!await base.TryInit(copterModel, token))
            {
                return false;
            }

            // Reset here so that a failed return below leaves an empty URL rather than an earlier
            // one.
            this._strUrl = "";
            ProcessPlayHostPlayer player = this.ImageView as ProcessPlayHostPlayer;
            if (player != null)
            {
                string str = null;
                string requestCopterID = copterModel.RequestCopterID;
                if (this._isConnectedServer)
                {
                    string[] strArray = serviceNode.DataForwardingServerURL?.Split(':');
                    if (strArray != null && strArray.Length == 2)
                    {
                        int port;
                        if (IpCheckHelper.IsIpString(strArray[0]) && int.TryParse(strArray[1], out port))
                        {
                            str = strArray[0];
                        }
                        else
                        {
                            return false;
                        }
                    }
                    string serviceImageURLFormat = this.GetServiceImageURLFormat(serviceNode);
                    // The request copter ID fills placeholder {0} of the server's format.
                    this._strUrl = string.Format(serviceImageURLFormat, requestCopterID);
                }
                else
                {
                    if (!LoadControlViewModelBase.TryGetDevicePreIP(copterModel, this._ipLastNum, out str))
                    {
                        return false;
                    }
                    // The device address sits between the scheme and a fixed stream path.
                    this._strUrl = "rtsp://" + str + "/live/0/mainstream";
                }
                // The assignment is posted to the UI thread and happens only when ImageView is a
                // ProcessPlayHostPlayer.
                this.RunOnUIThread(() => player.Source = this._strUrl, false);
            }
            return true;
        }

        public override async Task RefreshImageAsync()
        {
            ProcessPlayHostPlayer player = this.ImageView as ProcessPlayHostPlayer;
            if (player == null)
            {
                return;
            }

            // Clearing the Source and then re-assigning the same URL restarts the stream. The 200
            // ms wait separates the two assignments, and the final 800 ms wait delays completion.
            player.Source = null;
            await Task.Delay(200);
            player.Source = this._strUrl;
            await Task.Delay(800);
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override ProcessPlayHostBase OnCreatePlayHost()
        {
            return new FFPlayPlayerHost();
        }

        protected override void PlayerHost_NeededProcessFilename(object sender, ProcNeededProcessFilenameEventArgs e)
        {
            // Lower-casing first makes the scheme check case-insensitive. A URL that Uri cannot
            // parse throws a UriFormatException here.
            var uri = new Uri(e.URL.ToLower());
            string scheme = uri.Scheme;
            if (scheme == "rtsp" || scheme == "http" || scheme == "https")
            {
                e.Filename = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ffplay.exe");
            }

            // Set for every URL, including schemes that are given no ffplay filename.
            e.IsTryToAddAppToFirewallIsNeeded = true;
        }

    }
}
