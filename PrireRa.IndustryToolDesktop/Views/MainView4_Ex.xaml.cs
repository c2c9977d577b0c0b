/*
 * Hosts the main tab layout and the window's close and minimise buttons, and answers messenger
 * requests about its big content container. Message handlers are registered in the constructor.
 * The window's StateChanged handler is attached on the first Loaded, because the window can only
 * be found once the control is in the tree. Everything is detached again when the dispatcher shuts
 * down.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Threading;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.ViewModel;
using GalaSoft.MvvmLight.Messaging;

namespace PrireRa.IndustryToolDesktop.Views
{
	/// <summary>
	/// MainView4_Ex.xaml 的交互逻辑
	/// </summary>
	public partial class MainView4Ex : System.Windows.Controls.UserControl
	{
		public MainView4Ex()
		{
			InitializeComponent();
			Messenger.Default.Register<SwitchMapBetweenImageMvvmMsg>(this, OnSwitchMapBetweenImage);
			Messenger.Default.Register<GetIfImageInBigContainerMvvmMsg>(this, OnGetIfImageInBigContainer);
			Messenger.Default.Register<DesireToSwitchToFlightControlViewMvvmMsg>(this, OnDesireToSwitchToFlightControlView);

			this.Loaded += MainView5_Loaded;
			this.Dispatcher.ShutdownStarted += Dispatcher_ShutdownStarted;

		}

		private void Dispose()
		{
			Messenger.Default.Unregister(this);
			this.Loaded -= MainView5_Loaded;
			Window.GetWindow(this).StateChanged -= Win_StateChanged;
			this.Dispatcher.ShutdownStarted -= Dispatcher_ShutdownStarted;
		}

		private void Dispatcher_ShutdownStarted(object sender, EventArgs e)
		{
			Dispose();
		}

		/// <summary>
		/// Set on each switch to Normal, so that the next Maximized state can tell whether it
		/// followed a Normal state.
		/// </summary>
		private bool isChanged;

		private void StackPanel_PreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			// Each clickable panel's Tag must hold a tab index as integer text, or parsing throws.
			int nextIndex = int.Parse((sender as FrameworkElement).Tag.ToString());
			if (nextIndex != tabControl.SelectedIndex)
			{
				// Marks the mouse-down handled so the click does not change the tab directly; the
				// change is made later below.
				e.Handled = true;
				Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
				{
					MainViewTabControlSelectionChangedMvvmMsg msg = new MainViewTabControlSelectionChangedMvvmMsg
					{
						OldIndex = tabControl.SelectedIndex,
						NewIndex = nextIndex,
						Sender = sender as UIElement
					};
					Messenger.Default.Send(msg);
					// Reads the index back from the message after sending it, so a recipient may
					// change NewIndex before the tab switches.
					tabControl.SelectedIndex = msg.NewIndex;
				}));
			}
		}

		private void BtnClose_Click(object sender, RoutedEventArgs e)
		{
			ShellTrayHelper.ShowShellTray(true);
			try
			{
				Window.GetWindow(this).Close();
			}
			catch (OutOfMemoryException)
			{
				// If closing the window throws OutOfMemoryException, the process is ended instead.
				System.Environment.Exit(0);
			}
		}

		private void BtnMin_Click(object sender, RoutedEventArgs e)
		{
			ShellTrayHelper.ShowShellTray(true);
			Window.GetWindow(this).WindowState = System.Windows.WindowState.Minimized;
		}

		private void OnSwitchMapBetweenImage(SwitchMapBetweenImageMvvmMsg msg)
		{
			// Hands the container back through the message for the sender to use.
			msg.BigContainer = Container;
		}

		private void MainView5_Loaded(object sender, RoutedEventArgs e)
		{
			this.Loaded -= MainView5_Loaded;
			Window.GetWindow(this).StateChanged += Win_StateChanged;
		}

		private void Win_StateChanged(object sender, EventArgs e)
		{
			Window win = sender as Window;
			// The shell tray is shown whenever the window is not maximized.
			ShellTrayHelper.ShowShellTray(win.WindowState != WindowState.Maximized);
			WindowState state = win.WindowState;
			var screen = System.Windows.Forms.Screen.FromHandle(new System.Windows.Interop.WindowInteropHelper(win).Handle);
 
			if (state == WindowState.Normal)
			{
				isChanged = true;
			}
			else if (state == WindowState.Maximized)
			{
				if (isChanged)
				{
					isChanged = false;
				}
				else
				{
					// A Maximized state without a Normal state before it is redone as Normal, then
					// maximized again from position 0,0 with resizing off. The Normal step sets
					// isChanged, so the repeated Maximized event only clears the flag and does not
					// loop.
					win.WindowState = WindowState.Normal;
					win.ResizeMode = ResizeMode.NoResize;
					win.Left = 0;
					win.Top = 0;
					win.WindowState = WindowState.Maximized;
				}

			}
		}

		private void OnGetIfImageInBigContainer(GetIfImageInBigContainerMvvmMsg e)
		{
			// IsTrue is true when the container holds anything other than a CopterMapView4.
			e.IsTrue = !(Container.Content is CopterMapView4);
			e.ImageContainer = Container;
		}

		private void OnDesireToSwitchToFlightControlView(DesireToSwitchToFlightControlViewMvvmMsg e)
		{
			tabControl.SelectedIndex = 0;
		}
	}
}
