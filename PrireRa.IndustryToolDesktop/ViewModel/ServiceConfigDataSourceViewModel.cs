/*
 * Keeps a bindable list of service nodes for a WPF view: one local node built from stored key
 * values, plus nodes fetched as JSON from a configured URL. The constructor seeds the list with
 * the local node and selects it. When the feature flag is on, connection events trigger a fetch
 * until one succeeds, and a command can trigger one at any time. A fetch replaces the list,
 * appends the local node last and restores the selection saved under "_DefaultConfigServerNo".
 * Selecting a node outside a fetch saves its number there, and culture-change messages relabel
 * every node from its per-culture name map.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Data;
using System.Windows.Input;
using PrireRa.IndustryToolDesktop.Helpers;
using static PrireRa.IndustryToolDesktop.Helpers.SystemEnvir;
using PrireRa.IndustryToolDesktop.Managers;
using PrireRa.IndustryToolDesktop.Models;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using Newtonsoft.Json.Linq;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    public class ServiceConfigDataSourceViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        /// <summary>
        /// Local Service config, add it to the configs automatically.
        /// </summary>
        private ServiceNode _LocalConfig;
        public ServiceNode LocalConfig
        {
            get
            {
                // Built on first access and cached, so the same instance is re-added to the list
                // after every fetch and after a failure.
                if (_LocalConfig == null)
                {
                    _LocalConfig = new ServiceNode()
                    {
                        IsEnabled = true,
                        No = String.Empty,
                        Authority = new Authority()
                        {
                            AuthorityScope = ConfigHelper.ReadKeyValue("_LocalAuthorityScope"),
                            AuthorityUrl = ConfigHelper.ReadKeyValue("_LocalAuthorityUrl"),
                            UserHeartbeatUrlSuffix = ConfigHelper.ReadKeyValue("_LocalUserHeartbeatUrlSuffix"),
                            CopterStatusUrlSuffix = ConfigHelper.ReadKeyValue("_LocalCopterStatusUrlSuffix"),
                            CopterGatewayUrlUrlSuffix = ConfigHelper.ReadKeyValue("_LocalCopterGatewayUrlUrlSuffix"),
                            LogoutURLSuffix = ConfigHelper.ReadKeyValue("_LocalLogoutURLSuffix"),
                            UserManagementUrlSuffix = ConfigHelper.ReadKeyValue("_LocalUserManagementUrlSuffix"),
                        },
                        ExtranetServer = ConfigHelper.ReadKeyValue("_LocalExtranetServer"),
                        DataForwardingServerURL = ConfigHelper.ReadKeyValue("_LocalDataForwardingServerURL"),
                        ImageServerURLFormat = ConfigHelper.ReadKeyValue("_LocalImageServerURLFormat"),
                        ImageServerURLFormat2 = ConfigHelper.ReadKeyValue("_LocalImageServerURLFormat2"),
                    };
                    // Keys are culture names compared with the stored or messaged culture; a
                    // culture missing from the map leaves Name null after TryGetValue.
                    _LocalConfig.CultureNames.Add("zh-cn", "本地");
                    _LocalConfig.CultureNames.Add("en-us", "Local");
                }
                return _LocalConfig;
            }
        }

        /// <summary>
        /// The config list.
        /// </summary>
        readonly ObservableCollection<ServiceNode> configs;
        public ObservableCollection<ServiceNode> Configs { get { return configs; } }

        ServiceNode _SelectedConfig;
        /// <summary>
        /// The initial view model of current user selected service address.  ユーザーが所選・現在のサービスアドレスの初期ビューモデルを示します。
        /// </summary>
        public ServiceNode SelectedConfig
        {
            get => _SelectedConfig;

            set
            {
                // Set returns true only when the value actually changes, so reassigning the
                // current node writes nothing.
                if (Set(ref _SelectedConfig, value))
                {
                    // The fetch restores the saved selection through this setter while the flag is
                    // still true, so that restore never overwrites the stored number, even when it
                    // yields null.
                    if (_SelectedConfig != null && !IsGettingServiceList)
                    {
                        ConfigHelper.SaveKeyValue("_DefaultConfigServerNo", _SelectedConfig.No ?? string.Empty);
                    }
                }

            }
        }


        bool _IsGettingServiceList;
        /// <summary>
        /// true if the app is accquiring service node list from the inner server. / アプリが内部サーバーからノードリストを取得している場合は true
        /// </summary>
        public bool IsGettingServiceList
        {
            get => _IsGettingServiceList;

            // Also serves as the guard that makes GetServiceListAsync return false instead of
            // starting a second request.
            set => Set(ref _IsGettingServiceList, value);
        }

        string _cultureName;

        #region Fields

        ICommand _RefreshServiceListCommand;

        /// <summary>
        /// Set only after a successful fetch started by a connection event; the refresh command
        /// never sets it, so it does not stop later connection-triggered fetches.
        /// </summary>
        bool _hasRequested;
        /// <summary>
        /// A value indicating whether the service config feature is enabled.
        /// </summary>
        readonly bool _isServiceConfigEnabled;

        #endregion

        #region Commands

        public ICommand RefreshServiceListCommand
        {
            get
            {
                // Created once and cached, so bindings always receive the same command instance.
                return _RefreshServiceListCommand ?? (_RefreshServiceListCommand = new RelayCommand(async () =>
                {
                    await GetServiceListAsync(_cultureName);
                }));
            }
        }

        #endregion

        #region Coonstructor

        public ServiceConfigDataSourceViewModel()
        {
            configs = new ObservableCollection<ServiceNode>();
            // WPF then uses this view model instance as the lock object when the bound view reads
            // the collection across threads.
            BindingOperations.EnableCollectionSynchronization(Configs, this); // used for updating collection items in another thread

            MessengerInstance.Register<LocalCultureChangedMvvmMsg>(this, OnLocalCultureChanged);
            // Read before the local node is labelled, because the label is looked up by this
            // culture name.
            _cultureName = ConfigHelper.ReadKeyValue("_DefaultCultureName");

            Configs.Add(LocalConfig);
            // Assigned to the field, bypassing the setter, so construction does not write
            // "_DefaultConfigServerNo".
            _SelectedConfig = LocalConfig;
            LocalConfig.CultureNames.TryGetValue(_cultureName, out string cn);
            LocalConfig.Name = cn;

            // The feature config comes from the SimpleIoc container, so it must be registered
            // before this view model is constructed.
            var c = SimpleIoc.Default.GetInstance<FeatureConfigBase>();
            _isServiceConfigEnabled = c.IsServiceConfigEnabled;
            if (_isServiceConfigEnabled)
            {
                // Subscribed only when the feature is enabled; the finalizer checks the same flag
                // before unsubscribing.
                InternetChecker.ConnectionStateChanged += InternetChecker_ConnectionStateChanged;
            }
        }

        #endregion

        #region Finalizer

        ~ServiceConfigDataSourceViewModel()
        {
            // 解绑消息服务。
            MessengerInstance.Unregister(this);

            if (_isServiceConfigEnabled)
            {
                InternetChecker.ConnectionStateChanged -= InternetChecker_ConnectionStateChanged;
            }
        }

        #endregion

        #region Members

        /// <summary>
        /// Sends an HTTP request to acquire the service node list from the inner server.
        /// </summary>
        /// <param name="cultureName">The current UI culture name. <b>Must NOT be null.</b></param>
        /// <returns></returns>
        private async Task<bool> GetServiceListAsync(string cultureName)
        {
            bool bResult = false;

            // A call made while another fetch is running returns false immediately and changes
            // nothing.
            if (IsGettingServiceList)
            {
                return bResult;
            }
            IsGettingServiceList = true;

            string configUrl = ConfigHelper.ReadKeyValue("_ServiceConfigListURL");

            try
            {
                using (var httpClient = new HttpClient())
                {
                    var httpReponseMsg = await httpClient.GetAsync(configUrl);

                    try
                    {
                        if (httpReponseMsg.IsSuccessStatusCode)
                        {
                            // The list is cleared only after a success status; a non-success
                            // status leaves the current list and selection untouched and returns
                            // false.
                            Configs.Clear();

                            var jsonStr = await httpReponseMsg.Content.ReadAsStringAsync();
                            // Expects an object whose "data" member is an array; if it is missing
                            // or not an array, the list ends up holding only the local node.
                            var j1 = JObject.Parse(jsonStr);
                            var nodes = j1["data"] as JArray;

                            if (nodes != null)
                            {
                                foreach (var jt in nodes)
                                {
                                    var jt_auth = jt["authority"];
                                    // The flags arrive as integers where only 1 means true. A
                                    // missing required key throws here and jumps to the catch,
                                    // leaving the list holding only the nodes added so far.
                                    var config = new ServiceNode()
                                    {
                                        No = jt["serverNo"].Value<string>(),
                                        IsForAAV = jt["isForAAV"].Value<int>() == 1,
                                        IsEnabled = jt["isEnabled"].Value<int>() == 1,
                                        IsNeedForLogin = jt["isNeedForLogin"].Value<int>() == 1,
                                        Authority = new Authority()
                                        {
                                            AuthorityScope = jt_auth["authorityScope"].Value<string>(),
                                            AuthorityUrl = jt_auth["authorityUrl"].Value<string>(),
                                            CopterGatewayUrlUrlSuffix = jt_auth["copterGateway"].Value<string>(),
                                            CopterStatusUrlSuffix = jt_auth["copterStatus"].Value<string>(),
                                            LogoutURLSuffix = jt_auth["logout"].Value<string>(),
                                            UserHeartbeatUrlSuffix = jt_auth["user"].Value<string>(),
                                            UserManagementUrlSuffix = jt_auth["userBind"].Value<string>(),
                                        },
                                        ExtranetServer = jt["extranetServer"].Value<string>(),
                                        ImageServerURLFormat = jt["imageServerURLFormat"].Value<string>(),
                                        ImageServerURLFormat2 = jt["imageServerURLFormat2"].Value<string>(),
                                        DataForwardingServerURL = jt["dataForwardingServerURL"].Value<string>(),
                                    };

                                    var jt_cultureNames = jt["cultures"];//*有些节点有多语言名称
                                    // "cultures" is optional, so a node without it gets an empty
                                    // name map and a null Name.
                                    foreach (var jt_cultureName in jt_cultureNames ?? new JArray())
                                    {
                                        config.CultureNames.Add(jt_cultureName["cultureName"].Value<string>(), jt_cultureName["cultureValue"].Value<string>());
                                    }
                                    config.CultureNames.TryGetValue(cultureName, out string n);
                                    config.Name = n;

                                    //*是否支持多架飞机 时，增加视图切换
                                    var jt_IsDFSSupportedMultiDevices = jt["IsDFSSupportedMultiDevices"];
                                    if (jt_IsDFSSupportedMultiDevices != null)
                                    {
                                        config.IsDFSSupportedMultiDevices = jt_IsDFSSupportedMultiDevices.Value<int>() == 1;
                                    }

                                    Configs.Add(config);
                                }

                            }

                            // The local node is relabelled for the current culture and always
                            // placed after the fetched nodes.
                            LocalConfig.CultureNames.TryGetValue(cultureName, out string localN);
                            LocalConfig.Name = localN;
                            Configs.Add(LocalConfig);

                            var defaultConfigServerNo = ConfigHelper.ReadKeyValue("_DefaultConfigServerNo");
                            if (!string.IsNullOrEmpty(defaultConfigServerNo))
                            {
                                // Example: a saved number "7" that matches no fetched node gives a
                                // null selection. Because the guard flag is still set, that null
                                // is not written back, and the stored "7" survives for the next
                                // fetch.
                                SelectedConfig = Configs.FirstOrDefault(x => x.No == defaultConfigServerNo);
                            }
                            else
                            {
                                SelectedConfig = LocalConfig;
                            }

                            bResult = true;
                        }
                    }
                    finally
                    {
                        // Runs even when parsing throws, so the response is disposed on every path
                        // out of the inner block.
                        if (httpReponseMsg != null)
                        {
                            httpReponseMsg.Dispose();
                            httpReponseMsg = null;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // After a failure the local node is put back if the list was cleared. The
                // selection falls back to it when the selected node is no longer listed, for
                // example after the list was cleared and parsing then failed.
                bResult = false;
                if (!Configs.Contains(LocalConfig))
                {
                    Configs.Add(LocalConfig);
                }
                if (!Configs.Contains(SelectedConfig))
                {
                    SelectedConfig = LocalConfig;
                }
            }

            // Cleared on both the success and failure paths so that later fetches and selection
            // saves are allowed again.
            IsGettingServiceList = false;

            return bResult;
        }

        /// <summary>
        /// Each node is relabelled from its own map; a node without an entry for this culture gets
        /// a null Name.
        /// </summary>
        private void UpdateCultureName(string cultureName)
        {
            foreach (var n in Configs)
            {
                n.CultureNames.TryGetValue(cultureName, out string cn);
                n.Name = cn;
            }
        }

        private void OnLocalCultureChanged(LocalCultureChangedMvvmMsg msg)
        {
            // Stored so that later fetches label new nodes with this culture, not only the nodes
            // already listed.
            _cultureName = msg.CultrueName;
            UpdateCultureName(_cultureName);
        }

        /// <summary>
        /// Because the flag is set only on success, every connect event retries the fetch until one
        /// succeeds, and disconnect events are ignored.
        /// </summary>
        private async void InternetChecker_ConnectionStateChanged(bool bConnected)
        {
            if (bConnected && !_hasRequested && !IsGettingServiceList)
            {
                bool b = await GetServiceListAsync(_cultureName);
                if (b)
                {
                    _hasRequested = true;
                }
            }
        }

        #endregion
    }
}
