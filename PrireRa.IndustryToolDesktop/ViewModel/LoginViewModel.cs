/*
 * Drives the login dialog and the app's logged-in state. Commands bound from the view submit
 * credentials against the service node selected in the ServiceConfigDataSourceViewModel from
 * SimpleIoc, close the dialog window, and log out. Results go to bindable properties (IsEnabledUI,
 * IsRequesting, LoginErrorResult) that the view reads. Login state lives on the shared
 * LoginManager's IsUserOnline flag, and successful login, logout and disconnect are broadcast as a
 * LoginStateChangedMvvmMsg. Other parts of the app reach this class through messenger messages
 * that ask for the dialog or report a lost Wi-Fi link, and through LoginManager's UserDisconnected
 * event.
 */
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Managers;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using System;
using System.Configuration;
using System.Windows;
using System.Windows.Input;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.Views;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
	using Configuration = System.Configuration.Configuration;
	public class LoginViewModel: ViewModelBase
	{
		private string _Username;

		private string _Password;

		private bool _IsEnabledUI;

		private bool _IsRequesting;

		/// <summary>
		/// Null means there is no login error to show; SubmitCommand clears it before each attempt.
		/// </summary>
		private LoginErrorResultType? _LoginErrorResult;

		private LogoutErrorResultType? _LogoutErrorResult;

		/// <summary>
		/// Set to true and false by SeePasswordCharsCommand and UnseePasswordCharsCommand.
		/// </summary>
		private bool _IsShowedPasswordText;

		private LoginManager _LoginManager;

		private ICommand _SubmitCommand;

		private ICommand _ReloginCommand;

		private ICommand _CancelCommand;

		private ICommand _RaisedLoginCommand;

		private ICommand _LogoutCommand;

		private ICommand _ViewCloseCommand;

		private ICommand _SeePasswordCharsCommand;

		private ICommand _UnseePasswordCharsCommand;

		public string Username
		{
			get
			{
				return _Username;
			}
			set
			{
				// MvvmLight's Set raises PropertyChanged only when the value differs, and the
				// final false means no PropertyChangedMessage is broadcast on the messenger.
				Set("Username", ref _Username, value, false);
			}
		}

		public string Password
		{
			get
			{
				return _Password;
			}
			set
			{
				Set("Password", ref _Password, value, false);
			}
		}

		public bool IsEnabledUI
		{
			get
			{
				return _IsEnabledUI;
			}
			set
			{
				Set("IsEnabledUI", ref _IsEnabledUI, value, false);
			}
		}

		public bool IsRequesting
		{
			get
			{
				return _IsRequesting;
			}
			set
			{
				Set("IsRequesting", ref _IsRequesting, value, false);
			}
		}

		public LoginManager LoginManager
		{
			get
			{
				return _LoginManager;
			}
			protected set
			{
				_LoginManager = value;
			}
		}

		public LogoutErrorResultType? LogoutErrorResult
		{
			get
			{
				return _LogoutErrorResult;
			}
			set
			{
				Set("LogoutErrorResult", ref _LogoutErrorResult, value, false);
			}
		}

		public LoginErrorResultType? LoginErrorResult
		{
			get
			{
				return _LoginErrorResult;
			}
			set
			{
				Set("LoginErrorResult", ref _LoginErrorResult, value, false);
			}
		}

		public bool IsShowedPasswordText
		{
			get
			{
				return _IsShowedPasswordText;
			}
			set
			{
				Set("IsShowedPasswordText", ref _IsShowedPasswordText, value, false);
			}
		}

		public ICommand SubmitCommand
		{
			get
			{
				// The command is created on first access and cached. Its parameter is an element
				// inside the login window, used to find that window and close it.
				return _SubmitCommand ?? (_SubmitCommand = new RelayCommand<UIElement>(async delegate (UIElement e)
				{
					// Locks the form and clears any earlier error before the asynchronous request.
					// The closing steps unlock it again on every path, including after a
					// successful login has closed the window.
					IsEnabledUI = false;
					IsRequesting = true;
					LoginErrorResult = null;
					ServiceConfigDataSourceViewModel dataSource = SimpleIoc.Default.GetInstance<ServiceConfigDataSourceViewModel>();
					// A request is made only with a non-empty username and password and a selected
					// node. Otherwise nothing is sent, and only a missing node produces an error
					// result below.
					if (!string.IsNullOrEmpty(Username) && !string.IsNullOrEmpty(Password) && dataSource.SelectedConfig != null)
					{
						ServiceNode selectedConfig = dataSource.SelectedConfig;
						LoginManager.SetUrl(selectedConfig);
						// A node that does not need login yields NotSupportedToLogin instead of a
						// request.
						if (selectedConfig.IsNeedForLogin)
						{
							LoginErrorResultType value = await LoginManager.LoginAsync(Username, Password);
							if (value == LoginErrorResultType.NoError)
							{
								// Control levels are fetched before IsUserOnline is set, so
								// listeners to the state message see the user online only after
								// this finishes.
								await LoginManager.GetAllCopterControlLevelsAsync();
								IsRequesting = false;
								LoginManager.IsUserOnline = true;
								MessengerInstance.Send(new LoginStateChangedMvvmMsg
								{
									IsLogined = LoginManager.IsUserOnline
								});
								// Saves the username and the chosen node's name to the
								// executable's config file. The constructor reads the username
								// back from there to prefill the form.
								Configuration configuration = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
								configuration.AppSettings.Settings["username"].Value = Username;
								configuration.AppSettings.Settings["DataUrl"].Value = selectedConfig.Name;
								configuration.Save(ConfigurationSaveMode.Modified);
								// DialogResult true makes ShowLoginView return true, so
								// OnDesireToShowLoginView reports no cancel. The switch to the
								// flight-control view is requested only when the window was found.
								Window window = Window.GetWindow(e);
								if (window != null)
								{
									window.DialogResult = true;
									window.Close();
									MessengerInstance.Send(new DesireToSwitchToFlightControlViewMvvmMsg());
								}
							}
							else
							{
								// A failed attempt keeps the dialog open and exposes the error
								// type to the view.
								LoginErrorResult = value;
								LoginManager.IsUserOnline = false;
							}
						}
						else
						{
							LoginErrorResult = LoginErrorResultType.NotSupportedToLogin;
						}
					}
					// This check runs separately so that a missing node reports Undefined even
					// when the credentials are empty.
					if (dataSource.SelectedConfig == null)
					{
						LoginErrorResult = LoginErrorResultType.Undefined;
					}
					IsEnabledUI = true;
					IsRequesting = false;
				}, false));
			}
		}

		public ICommand ReloginCommand
		{
			get
			{
				return _ReloginCommand ?? (_ReloginCommand = new RelayCommand<UIElement>(delegate (UIElement e)
				{
					Logout();
				}, false));
			}
		}

		public ICommand CancelCommand
		{
			get
			{
				// DialogResult false makes ShowLoginView return false, which
				// OnDesireToShowLoginView reports as a cancelled window.
				return _CancelCommand ?? (_CancelCommand = new RelayCommand<UIElement>(delegate (UIElement e)
				{
					Window window = Window.GetWindow(e);
					if (window != null)
					{
						window.DialogResult = false;
						window.Close();
					}
				}, false));
			}
		}

		public ICommand RaiseLoginCommand
		{
			get
			{
				return _RaisedLoginCommand ?? (_RaisedLoginCommand = new RelayCommand<UIElement>(delegate (UIElement e)
				{
					// If the element's window has an owner, the new login dialog is parented to
					// that owner instead of the nested window.
					Window window = Window.GetWindow(e);
					Window windowOfParent;
					if ((object)(windowOfParent = window.Owner) != null)
					{
						window = windowOfParent;
					}
					ShowLoginView(window);
				}, false));
			}
		}

		public ICommand LogoutCommand
		{
			get
			{
				// Logs the user's request, then takes the shared Logout path that ReloginCommand
				// and Wi-Fi loss also use.
				return _LogoutCommand ?? (_LogoutCommand = new RelayCommand(delegate
				{
					LogHelper.MainLog.Debug("logout by user");
					Logout();
				}, false));
			}
		}

		public ICommand ViewCloseCommand
		{
			get
			{
				return _ViewCloseCommand ?? (_ViewCloseCommand = new RelayCommand<UIElement>(delegate (UIElement p)
				{
					Window.GetWindow(p)?.Close();
				}, false));
			}
		}

		public ICommand SeePasswordCharsCommand
		{
			get
			{
				return _SeePasswordCharsCommand ?? (_SeePasswordCharsCommand = new RelayCommand(delegate
				{
					IsShowedPasswordText = true;
				}, false));
			}
		}

		public ICommand UnseePasswordCharsCommand
		{
			get
			{
				return _UnseePasswordCharsCommand ?? (_UnseePasswordCharsCommand = new RelayCommand(delegate
				{
					IsShowedPasswordText = false;
				}, false));
			}
		}

		/// <summary>
		/// LoginManager must be resolved before its UserDisconnected event is subscribed. Username
		/// is prefilled from the "username" setting that a successful login saves.
		/// </summary>
		public LoginViewModel()
		{
			_IsEnabledUI = true;
			base.MessengerInstance.Register<DesireToShowLoginViewMvvmMsg>(this, OnDesireToShowLoginView, false);
			base.MessengerInstance.Register<WifiDisconnectedMvvmMsg>(this, OnWifiDisconnected, false);
			Username = ConfigHelper.ReadKeyValue("username", null);
			LoginManager = SimpleIoc.Default.GetInstance<LoginManager>();
			LoginManager.UserDisconnected += LoginManager_UserDisconnected;
		}

		/// <summary>
		/// Detaches from the shared LoginManager event and from the messenger registrations made in
		/// the constructor.
		/// </summary>
		~LoginViewModel()
		{
			LoginManager.UserDisconnected -= LoginManager_UserDisconnected;
			base.MessengerInstance.Unregister(this);
		}

		/// <summary>
		/// Builds a borderless, maximized, non-resizable window that hosts LoginView, and blocks in
		/// ShowDialog until it closes. With no parent the window centers on the screen.
		/// </summary>
		private bool? ShowLoginView(Window parent)
		{
			Window window = new Window
			{
				Owner = parent,
				Content = new LoginView(),
				WindowState = WindowState.Maximized,
				ResizeMode = ResizeMode.NoResize,
				WindowStyle = WindowStyle.None,
				WindowStartupLocation = (((object)parent != null) ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen)
			};
			return window.ShowDialog();
		}

		/// <summary>
		/// Runs synchronously. After LoginManager.Logout the user is marked offline, the password
		/// is cleared and the new state is broadcast; LogoutErrorResult is cleared but not set
		/// again here.
		/// </summary>
		private void Logout()
		{
			IsEnabledUI = false;
			IsRequesting = true;
			LogoutErrorResult = null;
			LoginManager.Logout();
			IsEnabledUI = true;
			IsRequesting = false;
			LoginManager.IsUserOnline = false;
			Password = null;
			MessengerInstance.Send(new LoginStateChangedMvvmMsg
			{
				IsLogined = LoginManager.IsUserOnline
			});
		}

		/// <summary>
		/// Resets the form and clears the password. The state message is sent only if the user was
		/// online, so repeated disconnect events send it once.
		/// </summary>
		private void LoginManager_UserDisconnected(object sender, EventArgs e)
		{
			IsEnabledUI = true;
			IsRequesting = false;
			Password = null;
			if (LoginManager.IsUserOnline)
			{
				LoginManager.IsUserOnline = false;
				MessengerInstance.Send(new LoginStateChangedMvvmMsg
				{
					IsLogined = LoginManager.IsUserOnline
				});
			}
		}

		private void OnDesireToShowLoginView(DesireToShowLoginViewMvvmMsg msg)
		{
			// IsCancelWindow is true only when ShowDialog returns exactly false; true and null
			// both leave it false.
			msg.IsCancelWindow = ShowLoginView(msg.Parent) == false;
		}

		private void OnWifiDisconnected(WifiDisconnectedMvvmMsg msg)
		{
			// Logout runs only for an online user, so a Wi-Fi drop while logged out sends no state
			// message.
			if (LoginManager.IsUserOnline)
			{
				Logout();
			}
		}
	}
}
