/*
 * Declares message classes, several of them empty, that pass flags, windows or copter models
 * between view models, and the ViewModelLocator that wires the application's view models and
 * several managers into SimpleIoc. The locator's constructor points CommonServiceLocator at
 * SimpleIoc.Default and registers its types before any property is read. Each property then
 * resolves its type from ServiceLocator.Current. SimpleIoc hands back one cached default instance
 * per type, so all bindings reading the same property share one view model object.
 */
using CommonServiceLocator;
using PrireRa.IndustryToolDesktop.Actions;
using PrireRa.IndustryToolDesktop.ViewModel;
using GalaSoft.MvvmLight.Ioc;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    /// <summary>
    /// IsClickedGOMarker and CopterModel have protected setters, so only the constructor or a
    /// subclass fixes them. IsHandled stays writable by whoever receives the message.
    /// </summary>
    public class UnSetGoPointMvvmMsg
    {
		public bool IsClickedGOMarker { get; protected set; }
        public bool IsHandled { get; set; } 
		
		public PrireRa.IndustryToolDesktop.Models.CopterModel CopterModel { get; protected set; }

        /// <summary>
        /// isClickedGOMarker defaults to false, so a caller passing only a copter model gets a
        /// message marked as not clicked.
        /// </summary>
        public UnSetGoPointMvvmMsg(Models.CopterModel cpm, bool isClickedGOMarker = false)
        {
            IsClickedGOMarker = isClickedGOMarker;
            this.CopterModel = cpm;
        }
    }

	/// <summary>
	/// Has no members, so its type alone is the whole content, as with the other empty message
	/// classes below.
	/// </summary>
	public class  ReadWayPointEventMsg
	{
	}

	/// <summary>
	/// Has no constructor, so IsTrue starts false and ImageContainer starts null until they are set
	/// through an object initializer or by code holding the message.
	/// </summary>
	public class GetIfImageInBigContainerMvvmMsg
	{
		public bool IsTrue { get; set; }

		public System.Windows.FrameworkElement ImageContainer { get;set;}
	}
	
	/// <summary>
	/// Parent starts null and IsCancelWindow starts false, since nothing here sets either of them.
	/// </summary>
	public class DesireToShowLoginViewMvvmMsg
	{
		public System.Windows.Window Parent    { get; set; }

		public bool                  IsCancelWindow { get; set; }
	}

	public class DesireToHookGlobalMouseClickEventMvvmMsg
	{
	}

	public class DesireToUnhookGlobalMouseClickEventMvvmMsg
	{
	}

	public class LoginStateChangedMvvmMsg
	{
		/// <summary>
		/// 是否已登录
		/// </summary>
		public bool IsLogined { get; set; }	
	}

	public class AllowToShowWifiDisconnectedPopupMvvmMsg
	{
	}

	public class WifiDisconnectedMvvmMsg
	{
	}

	public class WifiReconnectedIn5SecondsMvvmMsg
	{
		/// <summary>The copters of the login before the Wi-Fi dropped (FlightControlViewModel2 reconnects them).</summary>
		public PrireRa.IndustryToolDesktop.Managers.CopterAddedOrRemovedEventArgs OriginallyLoginResult { get; set; }
	}

	public class DesireToHideGOMarkerMvvmMsg
	{
	}

    /// <summary>
    /// CopterModel is null unless the sender sets it.
    /// </summary>
    public class DesireToResetMicroCtrlViewMvvmMsg
    {
        public Models.CopterModel CopterModel { get; set; }
    }

    public class DesireToSwitchToFlightControlViewMvvmMsg
    {
    }



    /// <summary>
    /// This class contains static references to all the view models in the
    /// application and provides an entry point for the bindings.
    /// </summary>
    public class ViewModelLocator
    {
        /// <summary>
        /// Initializes a new instance of the ViewModelLocator class.
        /// </summary>
        public ViewModelLocator()
        {
			// This must run first: ServiceLocator.Current, used by every property getter below,
			// resolves through SimpleIoc.Default only after this provider is set.
			ServiceLocator.SetLocatorProvider(()=>SimpleIoc.Default);

			// Registered through a factory, so a request for FeatureConfigBase yields a
			// NormalVersionFeatureConfig, and changing the feature set means changing this
			// factory.
			SimpleIoc.Default.Register<Managers.FeatureConfigBase>(() => new Managers.NormalVersionFeatureConfig());

			SimpleIoc.Default.Register<Managers.ExcelReaderForXiAnProject>();

			// A registration without a flag is created lazily on first resolution. SimpleIoc
			// builds it with its constructor parameters resolved from this container.
			SimpleIoc.Default.Register<MainViewModel>();

			SimpleIoc.Default.Register<ConnectionViewModel2>();

			SimpleIoc.Default.Register<FlightPlanViewModel2>();

			SimpleIoc.Default.Register<FlightControlViewModel2>();

			SimpleIoc.Default.Register<FavoriteWayPointsViewModel>();

			SimpleIoc.Default.Register<DroneParmSettingViewModel>();

			SimpleIoc.Default.Register<SoftwareSettingViewModel>();

			SimpleIoc.Default.Register<CopterConfigViewModel>();

			SimpleIoc.Default.Register<CopterExamineViewModel>();

			SimpleIoc.Default.Register<FCSFirmwareUpdateViewModel>();

			SimpleIoc.Default.Register<SetupForOneCameraViewModel>();

			SimpleIoc.Default.Register<CopterPIDSettingViewModel>();

			SimpleIoc.Default.Register<CompassCalibrateViewModel>();

			SimpleIoc.Default.Register<LogListViewModel>();

			SimpleIoc.Default.Register<MavlinkDataPlaybackViewModel>();

			// The true argument makes SimpleIoc create the instance now, during this constructor,
			// rather than on first request. USBPluginMonitor below is created the same way.
			SimpleIoc.Default.Register<ActionList>(true);

			SimpleIoc.Default.Register<MapCachingProgressViewModel>();

			SimpleIoc.Default.Register<SignalStatusViewModel>();
			
			SimpleIoc.Default.Register<LogListViewModel>();

			SimpleIoc.Default.Register<FullParamsViewModel>();

			// Like several other types registered here, it has no locator property, so it can be
			// reached only by resolving it from the container.
			SimpleIoc.Default.Register<Models.ParameterMetaDataSource>();

			SimpleIoc.Default.Register<SetFakeCopterStartPositionViewModel>();

			SimpleIoc.Default.Register<OTAPanelViewModel>();

			SimpleIoc.Default.Register<RTKConfigViewModel>();

			SimpleIoc.Default.Register<Helpers.USBPluginMonitor>(true);

			SimpleIoc.Default.Register<AboutSoftwareViewModel>();

			SimpleIoc.Default.Register<UpgradeDescriptionViewModel>();

			SimpleIoc.Default.Register<SlideToUnlockViewModel>();

			SimpleIoc.Default.Register<SlideToExecuteViewModel>();

			SimpleIoc.Default.Register<IMUCalibrateViewModel>();

			SimpleIoc.Default.Register<Managers.CopterThemeColorSource>();

			SimpleIoc.Default.Register<LoginViewModel>();

			SimpleIoc.Default.Register<Managers.LoginManager>();

			SimpleIoc.Default.Register<CoptersAutoReconnectViewModel>();

			SimpleIoc.Default.Register<ServiceConfigDataSourceViewModel>();
			
			SimpleIoc.Default.Register<BatBatteryFirmwareFlashViewModel>();

		}

		/// <summary>
		/// Each getter asks the container on every read. The first read builds the instance, and
		/// later reads return the same cached object.
		/// </summary>
		public MainViewModel Main
		{
			get
			{
				// GetInstance throws for a type that was never registered, so any new property
				// needs a matching Register call in the constructor.
				return ServiceLocator.Current.GetInstance<MainViewModel>();
			}
		}

		public Managers.FeatureConfigBase FeatureConfig
		{
			get
			{
				return ServiceLocator.Current.GetInstance<Managers.FeatureConfigBase>();
			}
		}

		public ConnectionViewModel2 ConnectionViewModel2
		{
			get
			{
				return ServiceLocator.Current.GetInstance<ConnectionViewModel2>();
			}
		}

		/// <summary>
		/// Bindings reach this by the property name as spelled here, which differs from its type
		/// name.
		/// </summary>
		public FlightPlanViewModel2 FlightPlanViewMode2
		{
			get
			{
				return ServiceLocator.Current.GetInstance<FlightPlanViewModel2>();
			}
		}


		public FlightControlViewModel2 FlightControlViewModel2
		{
			get
			{
				return ServiceLocator.Current.GetInstance<FlightControlViewModel2>();
			}
		}

		public FavoriteWayPointsViewModel FavoriteWayPointsViewModel
		{
			get
			{
				return ServiceLocator.Current.GetInstance<FavoriteWayPointsViewModel>();
			}
		}

		public DroneParmSettingViewModel DroneParmSettingViewModel
		{
			get
			{
				return ServiceLocator.Current.GetInstance<DroneParmSettingViewModel>();
			}
		}

		public SoftwareSettingViewModel SoftwareSettingViewModel
		{
			get
			{
				return ServiceLocator.Current.GetInstance<SoftwareSettingViewModel>();
			}
		}

		public CopterConfigViewModel CopterConfigViewModel
		{
			get
			{
				return ServiceLocator.Current.GetInstance<CopterConfigViewModel>();
			}
		}

		public CopterExamineViewModel CopterExamineViewModel
		{
			get
			{
				return ServiceLocator.Current.GetInstance<CopterExamineViewModel>();
			}
		}

		public FCSFirmwareUpdateViewModel FCSFirmwareUpdateViewModel
		{
			get
			{
				return ServiceLocator.Current.GetInstance<FCSFirmwareUpdateViewModel>();
			}
		}
		
		public SetupForOneCameraViewModel SetupForOneCameraViewModel
		{
			get
			{
				return ServiceLocator.Current.GetInstance<SetupForOneCameraViewModel>();
			}
		}

		public CopterPIDSettingViewModel CopterPIDSettingViewModel
		{
			get
			{
				return ServiceLocator.Current.GetInstance<CopterPIDSettingViewModel>();
			}
		}

		public CompassCalibrateViewModel CompassCalibrateViewModel
		{
			get
			{
				return ServiceLocator.Current.GetInstance<CompassCalibrateViewModel>();
			}
		}

		public LogListViewModel LogListViewModel
		{
			get
			{
				return ServiceLocator.Current.GetInstance<LogListViewModel>();
			}
		}

		public MavlinkDataPlaybackViewModel MavlinkDataPlaybackViewModel
		{
			get
			{
				return ServiceLocator.Current.GetInstance<MavlinkDataPlaybackViewModel>();
			}
		}

		public MapCachingProgressViewModel MapCachingProgressViewModel
		{
			get
			{
				return ServiceLocator.Current.GetInstance<MapCachingProgressViewModel>();
			}
		}

		public SignalStatusViewModel SignalStatusViewModel
		{
			get
			{
				return ServiceLocator.Current.GetInstance<SignalStatusViewModel>();
			}
		}

		public FullParamsViewModel FullParamsViewModel
		{
			get
			{
				return ServiceLocator.Current.GetInstance<FullParamsViewModel>();
			}
		}

		public RTKConfigViewModel RTKConfigViewModel
		{
			get
			{
				return ServiceLocator.Current.GetInstance<RTKConfigViewModel>();
			}
		}

		public AboutSoftwareViewModel AboutSoftwareViewModel
		{
			get
			{
				return ServiceLocator.Current.GetInstance<AboutSoftwareViewModel>();
			}
		}

		public UpgradeDescriptionViewModel UpgradeDescriptionViewModel
		{
			get
			{
				return ServiceLocator.Current.GetInstance<UpgradeDescriptionViewModel>();
			}
		}

		public SlideToUnlockViewModel SlideToUnlockViewModel
		{
			get
			{
				return ServiceLocator.Current.GetInstance<SlideToUnlockViewModel>();
			}
		}

		public SlideToExecuteViewModel SlideToExecuteViewModel
		{
			get
			{
				return ServiceLocator.Current.GetInstance<SlideToExecuteViewModel>();
			}
		}

		public IMUCalibrateViewModel IMUCalibrateViewModel
		{
			get
			{
				return ServiceLocator.Current.GetInstance<IMUCalibrateViewModel>();
			}
		}
		public LoginViewModel LoginViewModel
		{
			get
			{
				return ServiceLocator.Current.GetInstance<LoginViewModel>();
			}
		}
		
		public CoptersAutoReconnectViewModel CoptersAutoReconnectViewModel
		{
			get
			{
				return ServiceLocator.Current.GetInstance<CoptersAutoReconnectViewModel>();
			}
		}
		public ServiceConfigDataSourceViewModel ServiceConfigDataSourceViewModel
		{
			get
			{
				return ServiceLocator.Current.GetInstance<ServiceConfigDataSourceViewModel>();
			}
		}

		public BatBatteryFirmwareFlashViewModel BatBatteryFirmwareFlashViewModel
		{
			get
			{
				return ServiceLocator.Current.GetInstance<BatBatteryFirmwareFlashViewModel>();
			}
		}
		/// <summary>
		/// The body is empty, so calling it leaves every instance held by SimpleIoc.Default in
		/// place.
		/// </summary>
		public static void Cleanup()
		{
		}
		
    }
}
