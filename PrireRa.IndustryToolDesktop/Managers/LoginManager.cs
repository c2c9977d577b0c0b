/*
 * Manages a user's session against an authority server and keeps a set of per-copter models in
 * step with status pushes. SetUrl must run first: it stores the authority URL, scope and logout
 * suffix, and writes the derived service URLs into the shared InitializaConfiguration. LoginAsync
 * gets a token and starts a heartbeat. Status messages from CopterStatusClient then flow through
 * AddOrUpdateCopterModel into _mapModels, while a background loop fills _mapIdAndOpLevels with
 * control levels that those models read. Logout and a heartbeat disconnect both cancel that loop,
 * stop both clients, and clear the token, user name and both maps.
 */
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.ViewModel;
using PrireRa.Http.Common;
using PrireRa.Http.Common.Requests;
using PrireRa.Copter.ClientSdk;
using PrireRa.Copter.ClientSdk.Model;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using IdentityModel.Client;
using PrireRa.Communication;

namespace PrireRa.IndustryToolDesktop.Managers
{
    /// <summary>
    /// Derives from MvvmLight's ObservableObject, so the Set calls in the properties raise
    /// PropertyChanged only when the stored value actually changes.
    /// </summary>
    public class LoginManager : ObservableObject
    {
        private string _Username;

        /// <summary>
        /// Scope, authority URL, extranet server and logout suffix are all filled by SetUrl, and
        /// stay null until it runs.
        /// </summary>
        private string _scope;


        private string _authorityUrl;

        private string _AccessToken;

        /// <summary>
        /// Expected as "host:port". AddOrUpdateCopterModel splits it on ':' to open a UDP
        /// connection, and it is also copied into each model's ConnectParam.
        /// </summary>
        private string _mavlinkServerIpAddress;

        private string _logoutURLSuffix;

        public const string CLIENT_ID = "dorreviaClient";

        /// <summary>
        /// Read only as a gate in CopterStatusClient_MessageReceived. This class never sets it, so
        /// status pushes are ignored until outside code sets it to true.
        /// </summary>
        private bool _IsUserOnline = false;
        private readonly CopterStatusClient _copterStatusClient;
        private readonly UserHeartbeatClient _userHeartbeatClient;
        private readonly UserManagementClient _userManagerClient;
        /// <summary>
        /// Captured from the constructing thread. Every model creation and colour change is
        /// marshalled through Send on it, so the instance must be built on a thread that has a
        /// context, or those Send calls fail.
        /// </summary>
        private readonly SynchronizationContext _uiContext;

        /// <summary>
        /// Holds the copter models keyed by copter UUID. Entries are only flagged IsRemoved, never
        /// deleted, until Logout or a disconnect clears the whole map.
        /// </summary>
        private readonly ConcurrentDictionary<string, CopterModel> _mapModels;
        /// <summary>
        /// Maps each copter UUID to the control level the user management service reports. It is
        /// refreshed every two seconds by the loop started in GetAllCopterControlLevelsAsync.
        /// </summary>
        private readonly ConcurrentDictionary<string, int> _mapIdAndOpLevels;
        /// <summary>
        /// Cancels the polling loop. Logout and the disconnect handler call Cancel on it, which
        /// ends the loop at its next Task.Delay.
        /// </summary>
        CancellationTokenSource _ctsLoopGetOpLevelForCopterList;


        public string AccessToken
        {
            get
            {
                return _AccessToken;
            }
            protected set
            {
                Set(nameof(AccessToken), ref _AccessToken, value);


            }
        }


        public string Username
        {
            get
            {
                return _Username;
            }
            protected set
            {
                Set(nameof(Username), ref _Username, value);


            }
        }


        public bool IsUserOnline
        {
            get
            {
                return _IsUserOnline;
            }
            set
            {
                Set(nameof(IsUserOnline), ref _IsUserOnline, value);


            }
        }

        /// <summary>
        /// Subscribes to status pushes and to heartbeat disconnects. The finalizer below removes
        /// both handlers.
        /// </summary>
        public LoginManager()
        {
            _mapModels = new ConcurrentDictionary<string, CopterModel>();
            _mapIdAndOpLevels = new ConcurrentDictionary<string, int>();
            _uiContext = SynchronizationContext.Current;

            _copterStatusClient = new CopterStatusClient();
            _copterStatusClient.MessageReceived += CopterStatusClient_MessageReceived;


            _userHeartbeatClient = new UserHeartbeatClient();
            _userHeartbeatClient.Disconnected += UserHeartbeatClient_Disconnected;

            _userManagerClient = new UserManagementClient();
        }
        ~LoginManager()
        {
            _copterStatusClient.MessageReceived -= CopterStatusClient_MessageReceived;
            _userHeartbeatClient.Disconnected -= UserHeartbeatClient_Disconnected;
        }
        public void SetUrl(ServiceNode setting)
        {
            _scope = setting.Authority.AuthorityScope;
            _authorityUrl = setting.Authority.AuthorityUrl;
            _logoutURLSuffix = setting.Authority.LogoutURLSuffix;
            InitializaConfiguration.StatusUrl = _authorityUrl + setting.Authority.CopterStatusUrlSuffix;
            InitializaConfiguration.UserHeartbeatUrl = _authorityUrl + setting.Authority.UserHeartbeatUrlSuffix;
            InitializaConfiguration.CopterGatewayUrl = _authorityUrl + setting.Authority.CopterGatewayUrlUrlSuffix;
            InitializaConfiguration.UserManagementUrl = _authorityUrl + setting.Authority.UserManagementUrlSuffix;
            _mavlinkServerIpAddress = setting.ExtranetServer;
        }


        /// <summary>
        /// Login.
        /// </summary>

        public async Task<LoginErrorResultType> LoginAsync(string username, string password)
        {
            try
            {
                // HOST is split on '|', and its second and first pieces are passed, in that order,
                // after the authority URL. The returned tuple carries the token in Item1, a flag
                // in Item2 (false takes the success path) and an error text in Item3.
                var loginTuple = await InitializaConfiguration.GetAccessTokenAsync(_authorityUrl, InitializaConfiguration.HOST.Split('|').ToList()[1], InitializaConfiguration.HOST.Split('|').ToList()[0], username, password, _scope);
                string accessToken = loginTuple.Item1;
                if (!loginTuple.Item2)
                {
                    // The shared token is set before the heartbeat starts. The AccessToken
                    // property and Username change only once the heartbeat reports success.
                    InitializaConfiguration.AccessToken = accessToken;
                    var isSuccess = await _userHeartbeatClient.StartHeartbeatAsync();
                    if (isSuccess)
                    {
                        AccessToken = accessToken;
                        Username = username;
                        return LoginErrorResultType.NoError;
                    }
                    else
                    {
                        return LoginErrorResultType.FailedToConnectServer;
                    }
                }
                else
                {
                    // Maps the server's error text to a result. For example, "invalid_grant" gives
                    // InvalidGrand, and any text that begins with "connect_timeout" gives
                    // FailedToConnectServer.
                    switch (loginTuple.Item3)
                    {
                        case "Unauthorized":
                            return LoginErrorResultType.Unauthorized;
                        case "invalid_grant":
                            return LoginErrorResultType.InvalidGrand;
                        case "invalid_scope":
                            return LoginErrorResultType.InvalidScope;
                        default:
                            // If Item3 is null, this call throws. The catch below then clears both
                            // tokens and returns UnknowError.
                            if (loginTuple.Item3.StartsWith("connect_timeout"))
                            {
                                return LoginErrorResultType.FailedToConnectServer;
                            }
                            return LoginErrorResultType.UnknowError;
                    }
                }
            }
            catch(Exception E)
            {
                AccessToken = null;
                InitializaConfiguration.AccessToken = null;
                // A refused TCP connection surfaces with this message text, so it is reported as
                // FailedToConnectServer. Any other exception gives UnknowError.
                return E.Message?.Contains("No connection could be made") == true ? LoginErrorResultType.FailedToConnectServer : LoginErrorResultType.UnknowError;
            }
        }
        /// <summary>
        /// Cancels the level loop first, so it stops polling before the maps are cleared.
        /// CopterModel instances held elsewhere are left as they are.
        /// </summary>
        public void Logout()
        {
            _ctsLoopGetOpLevelForCopterList?.Cancel();
            AccessToken = null;
            Username = null;
            _userHeartbeatClient.StopHeartbeat();
            _copterStatusClient.StopStatus();
            _mapModels.Clear();
            _mapIdAndOpLevels.Clear();
        }
        /// <summary>
        /// First does one immediate fetch of control levels, and then starts a fire-and-forget loop
        /// that repeats the fetch every 2000 ms until the token is cancelled.
        /// </summary>
        public async Task GetAllCopterControlLevelsAsync()
        {
            try
            {
                var ret = await _userManagerClient.GetCopterControlsAsync(new PrireRaRequest<EmptyData>());
                if (ret.IsSucceeded)
                {
                    foreach (var item in ret.Data)
                    {
                        // An entry is stored only when it has both the device UUID and the control
                        // level keys and the level parses as an int. Entries that fail any check
                        // are skipped silently.
                        if (item.Properties.TryGetValue(InitializaConfiguration.KEY_UUID_OF_DEVICE, out var copterId) &&
                            item.Properties.TryGetValue(InitializaConfiguration.KEY_CONTROL_LEVEL, out var opLevel) &&
                            int.TryParse(opLevel, out var iOpLevel))
                        {
                            _mapIdAndOpLevels.AddOrUpdate(copterId, iOpLevel, (key, value) => iOpLevel);
                        }
                    }
                }


                _ctsLoopGetOpLevelForCopterList = new CancellationTokenSource();
                // The local copy ties this loop to its own source, so the delay keeps using that
                // token even if the field is later replaced.
                var cts = _ctsLoopGetOpLevelForCopterList;
                _ = Task.Run(async () =>
                {
                    try
                    {
                        while (true)
                        {
                            try
                            {
                            // A failed fetch is logged and the loop continues. Only cancellation,
                            // thrown from Task.Delay, reaches the outer empty catch and ends the
                            // loop.
                            ret = await _userManagerClient.GetCopterControlsAsync(new PrireRaRequest<EmptyData>());
                            if (ret.IsSucceeded)
                            {
                                foreach (var item in ret.Data)
                                {
                                    if (item.Properties.TryGetValue(InitializaConfiguration.KEY_UUID_OF_DEVICE, out var copterId) &&
                                        item.Properties.TryGetValue(InitializaConfiguration.KEY_CONTROL_LEVEL, out var opLevel) &&
                                        int.TryParse(opLevel, out var iOpLevel))
                                    {
                                        _mapIdAndOpLevels.AddOrUpdate(copterId, iOpLevel, (key, value) => iOpLevel);
                                    }
                                }
                            }
                            }
                            catch (Exception E)
                            {
                                LogHelper.MainLog.Error(E);
                            }
                            await Task.Delay(2000, cts.Token);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }, cts.Token);
            }
            catch (Exception E)
            {
                LogHelper.MainLog.Error(E);
            }
        }
        /// <summary>
        /// Results arrive through the MessageReceived event that the constructor wired to
        /// CopterStatusClient_MessageReceived.
        /// </summary>
        public void StartListeningingCopterList()
        {
            _copterStatusClient.GetStatus(2000, new List<string>(), InitializaConfiguration.GWS_STATUS_XGCS_CLIENT);
        }
        public void StopListeningCopterList()
        {
            _copterStatusClient.StopStatus();
        }
        /// <summary>
        /// Returns null on success and an error kind otherwise. It posts
        /// {"DataType":0,"DataContent":{"CopterList":[copterID]}} with the bearer token to the
        /// authority URL plus the logout suffix.
        /// </summary>
        public async Task<LogoutErrorResultType?> StopMavlinkAsync(string copterID, CancellationToken token)
        {
            try
            {
                var client = new HttpClient();
                client.SetBearerToken(AccessToken);
                var content = new JObject
                {
                    { "DataType", 0},
                    { "DataContent",new JObject{ { "CopterList",new JArray(copterID) } } }
                };

                StringContent httpContent = new StringContent(content.ToString());
                httpContent.Headers.ContentType = new MediaTypeHeaderValue("application/json") { CharSet = "utf-8" };
                using (var res = await client.PostAsync(_authorityUrl + _logoutURLSuffix, httpContent, token))
                {
                    if (res.IsSuccessStatusCode)
                    {
                        try
                        {
                            // Both "Result" and "OperatorLevel" must be present and convertible.
                            // If either is missing or malformed, the method returns ParseError
                            // even when Result would be true.
                            var json = JObject.Parse(res.Content.ReadAsStringAsync().Result);
                            var result = ((JValue)json["Result"]).Value<bool>();
                            var operatorLevel = ((JValue)json["OperatorLevel"]).Value<int>();
                            if (result)
                            {
                                // A true result clears the session's token and user name, the same
                                // as in Logout, but it does not stop the heartbeat or status
                                // clients.
                                AccessToken = null;
                                Username = null;
                                return null;
                            }
                            else
                            {
                                return LogoutErrorResultType.Error_;
                            }
                        }
                        catch (Exception E)
                        {
                            return LogoutErrorResultType.ParseError;
                        }
                    }
                    else
                    {
                        var code = res.StatusCode;
                        // Every non-success status maps to this one value, whatever the actual
                        // code is.
                        return LogoutErrorResultType.Error_InternalServerError;
                    }

                }



            }
            catch (Exception E)
            {
                // Network failures and cancellation through the token both end up here.
                return LogoutErrorResultType.Error_;
            }
        }

        /// <summary>
        /// Returns false, leaving opLevel at 0, when no level has been fetched for this copter yet.
        /// </summary>
        public bool GetOperationLevel(string copterId, out int opLevel)
        {
            return _mapIdAndOpLevels.TryGetValue(copterId, out opLevel);
        }
        /// <summary>
        /// Returns true only when the model's RequestCopterID did not already equal the UUID, which
        /// is the case for a freshly created model. Updates return false with the model set. A null
        /// item or null ControlInformation returns false with the model null.
        /// </summary>
        bool AddOrUpdateCopterModel(Copter.ClientSdk.Model.Copter item, out CopterModel targetModel)
        {
            if (item != null)
            {


                var info = item.ControlInformation;
                if (info != null)
                {

                    targetModel = _mapModels.GetOrAdd(item.CopterUuid, (key) =>
                    {
                        CopterModel newCopter = null;
                        // Send blocks until the UI thread has built the model, so newCopter is
                        // assigned before the factory returns it.
                        _uiContext.Send((ee) =>
                        {
                            newCopter = new CopterModel(_uiContext, null)
                            {
                                MissionQueueManager = new MissionQueueManager()
                            };
                        }, null);

                        return newCopter;
                    });
                    if (targetModel != null)
                    {
                        var copterModel = targetModel;
                        bool bInitConnection = false;
                        if (targetModel.RequestCopterID != item.CopterUuid)
                        {
                            bInitConnection = true;
                        }

                        targetModel.IsControlIn = info.OperationLevel == OperationLevel.In;
                        targetModel.ControlledLevel = (int)info.OperationLevel;
                        // int.MaxValue marks a copter that has no fetched control level yet.
                        targetModel.AvailableLevel = _mapIdAndOpLevels.TryGetValue(item.CopterUuid, out var opLevel) ? opLevel : int.MaxValue;
                        ;
                        targetModel.UsernameControlIn = info.UserName;
                        targetModel.PrevUsernameControlIn = info.UserName;
                        targetModel.Name = item.CopterUuid;
                        targetModel.RequestCopterID = item.CopterUuid;
                        targetModel.CopterId = item.CopterUuid;
                        targetModel.IsConnectedFromAuthorized = true;

                        targetModel.ConnectParam = _mavlinkServerIpAddress;

                        var systemViewModel = SimpleIoc.Default.GetInstance<SoftwareSettingViewModel>();
                        targetModel.ImageViewModel.IsPTZYawSliderAutoResetToMiddle = systemViewModel.EnabledPTZYawAutoMiddle == "Y";
                        targetModel.ImageViewModel.IsPTZPitchSliderAutoResetToMiddle = systemViewModel.EnabledPTZPitchAutoMiddle == "Y";

                        // A copter that reappears after being flagged removed loses its grey brush
                        // and gets a fresh theme colour.
                        if (targetModel.IsRemoved)
                        {
                            targetModel.IsRemoved = false;
                            _uiContext.Send((ee) =>
                            {
                                var colorSource = SimpleIoc.Default.GetInstance<CopterThemeColorSource>();
                                copterModel.CopterColor = colorSource?.GetNext();
                            }, null);
                        }

                        if (bInitConnection)
                        {
                            // For example, "host:14550" splits into two parts, and the UDP
                            // connection targets host on port 14550. Any other shape creates no
                            // connection, but the method still returns true.
                            var strArray = _mavlinkServerIpAddress.Split(':');
                            if (strArray.Length == 2 && int.TryParse(strArray[1], out var remotPort))
                            {
                                _uiContext.Send((ee) =>
                                {
                                    var udp = new UdpConnection(strArray[0], remotPort);
                                    copterModel.Copter = new EHCopter2(udp, true, true);

                                    var colorSource = SimpleIoc.Default.GetInstance<CopterThemeColorSource>();
                                    if (colorSource != null)
                                    {
                                        copterModel.CopterColor = colorSource.GetNext();
                                    }
                                }, null);
                            }

                            return true;
                        }
                        return false;
                    }
                }
            }
            targetModel = null;
            return false;

        }

        /// <summary>
        /// The copter list is a snapshot of existing models. Each model matched by an incoming item
        /// is taken out of that list, so whatever remains was absent from this push.
        /// </summary>
        private void CopterStatusClient_MessageReceived(object sender, IEnumerable<Copter.ClientSdk.Model.Copter> list)
        {
            if (list != null && IsUserOnline)
            {
                var listAdded = new List<CopterModel>();
                var listOld = _mapModels.Values.ToList();
                foreach (var item in list)
                {
                    if (AddOrUpdateCopterModel(item, out var targetModel))
                    {
                        listAdded.Add(targetModel);
                    }
                    else
                    {
                        // When AddOrUpdateCopterModel returns false with a null model, this Remove
                        // matches nothing in the list.
                        listOld.Remove(targetModel);
                    }
                }
                //删除 在原来的列表中存在，但是找不到对应项


                if (listAdded.Any())
                {
                    CopterAdded?.Invoke(this, new CopterAddedOrRemovedEventArgs(listAdded));
                }


                if (listOld.Any())
                {
                    foreach (var item in listOld)
                    {
                        // Absent copters stay in _mapModels and are only flagged, levels zeroed
                        // and greyed out, so a later push can revive them through the IsRemoved
                        // branch.
                        item.IsRemoved = true;
                        item.ControlledLevel = 0;
                        item.AvailableLevel = 0;
                        _uiContext.Send((ee) =>
                        {
                            item.CopterColor = new SolidColorBrush(Color.FromRgb(150, 150, 154));
                        }, null);
                    }
                }
            }
        }
        public event EventHandler UserDisconnected;
        /// <summary>
        /// Performs the same teardown as Logout, and then raises UserDisconnected with the original
        /// event arguments.
        /// </summary>
        private void UserHeartbeatClient_Disconnected(object sender, EventArgs e)
        {
            _ctsLoopGetOpLevelForCopterList?.Cancel();
            _copterStatusClient.StopStatus();
            AccessToken = null;
            Username = null;
            _mapModels.Clear();
            _mapIdAndOpLevels.Clear();
            _userHeartbeatClient.StopHeartbeat();

            UserDisconnected?.Invoke(this, e);
        }


        /// <summary>
        /// Raised once per status push, carrying every model created during that push. Nothing is
        /// raised when no new models appear.
        /// </summary>
        public event EventHandler<CopterAddedOrRemovedEventArgs> CopterAdded;
    }

}
