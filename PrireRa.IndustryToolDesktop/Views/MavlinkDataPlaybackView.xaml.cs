/*
 * Code-behind for a MAVLink playback view that passes events on to its view model. When the
 * control loads and when the slider's mouse button is released, it runs commands on the view
 * model. Both do nothing if the DataContext is not a MavlinkDataPlaybackViewModel.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using PrireRa.IndustryToolDesktop.ViewModel;
using GalaSoft.MvvmLight.Command;

namespace PrireRa.IndustryToolDesktop.Views
{
	/// <summary>
	/// MavlinkDataPlaybackView.xaml 的交互逻辑
	/// </summary>
	public partial class MavlinkDataPlaybackView : UserControl
	{
		/// <summary>
		/// Kept in a field so that the same delegate instance can be removed at shutdown.
		/// </summary>
		Delegate _handler;
		public MavlinkDataPlaybackView()
		{
			InitializeComponent();
			this.Dispatcher.ShutdownStarted += Dispatcher_ShutdownStarted;
			_handler = new MouseButtonEventHandler(Slider_MouseLeftButtonUp);
			// The last argument, true, makes the handler run even after the slider has marked the
			// mouse-up as handled, which a plain event subscription would miss.
			slider1.AddHandler(UIElement.MouseLeftButtonUpEvent, _handler, true);
			// Passes the view itself as the command parameter.
			Loaded += (s, e) => (this.DataContext as MavlinkDataPlaybackViewModel)?.ViewLoadedCommand.Execute(this);
		}

		/// <summary>
		/// Dispose
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Dispatcher_ShutdownStarted(object sender, EventArgs e)
		{
			this.Dispatcher.ShutdownStarted -= Dispatcher_ShutdownStarted;
			slider1.RemoveHandler(UIElement.MouseLeftButtonUpEvent, _handler);
		}

		/// <summary>
		/// 拖动滑块，松开鼠标左键的时候调用方法
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Slider_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			(this.DataContext as MavlinkDataPlaybackViewModel)?.SliderMouseLeftButtonUpCommand.Execute(null);
		}
	}
}
