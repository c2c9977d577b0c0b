/*
 * Plays back a recorded data file through a PlaybackConnection that is wrapped in a playback
 * copter model. ViewLoadedCommand must run first: it subscribes to the connection's events, hooks
 * the window's Closing, creates _copterModel and announces it through the messenger.
 * LoadFileCommand reconnects the copter to a chosen file and reads MaxPosition. The Play, Pause
 * and slider commands drive the connection from Position, while connection events copy position,
 * state and exception text back into bindable properties. Closing the window unsubscribes, closes
 * and disconnects, then sends a stop message.
 */
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Managers;
using PrireRa.IndustryToolDesktop.Models;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using PrireRa.Copters;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using PrireRa.Communication;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Threading;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    public class MavlinkDataPlaybackViewModel : ViewModelBase
    {
        /// <summary>
        /// Current playback position, written by the connection's PositionChanged event and by the
        /// view's slider, and read back whenever playback resumes.
        /// </summary>
        int _position;
        /// <summary>
        /// Only updated after a load that raised no exception, so a failed load keeps the previous
        /// range.
        /// </summary>
        int _maxPosition;
        readonly PlaybackConnection _connection;
        string _exceptionText;
        /// <summary>
        /// Created in ViewLoadedCommand and set back to null when the window closes;
        /// LoadFileCommand reads its Copter, so it needs the view to have loaded first.
        /// </summary>
        CopterModel _copterModel;
        PlaybackPlayState _state;
        bool _isLoadedData;
        public int MaxPosition
        {
            get => _maxPosition;
            set => Set(ref _maxPosition, value);
        }
        public int Position
        {
            get => _position;
            set => Set(ref _position, value);
        }
        public string ExceptionText
        {
            get => _exceptionText;
            set => Set(ref _exceptionText, value);
        }
        public PlaybackPlayState State
        {
            get => _state;
            set => Set(ref _state, value);
        }
        public bool IsLoaded
        {
            get => _isLoadedData;
            set => Set(ref _isLoadedData, value);
        }
        /// <summary>
        /// The connection is created once and kept for the whole lifetime of the view model; its
        /// events are attached only when the view loads.
        /// </summary>
        public MavlinkDataPlaybackViewModel()
        {
            _connection = new PlaybackConnection();
        }
        /// <summary>
        /// Connection event handlers: each copies one piece of connection state into a bindable
        /// property so the view is notified.
        /// </summary>
        void _connection_ExceptionThrown(object sender, ExceptionThrownEventArgs e)
        {
            ExceptionText = e.Exception.ToString();
        }

        void _connection_PositionChanged(object sender, EventArgs e)
        {
            Position = _connection.Posision;
        }

        void _connection_PlayStateChanged(object sender, EventArgs e)
        {
            State = _connection.State;
        }

        ICommand _ViewLoadedCommand;
        public ICommand ViewLoadedCommand
        {
            get
            {
                // Built lazily on first get and then cached, as every command below is. The
                // parameter is the view element, used to find its hosting window.
                return _ViewLoadedCommand ?? (_ViewLoadedCommand = new RelayCommand<FrameworkElement>(
                                             e =>
                                             {
                                                 _connection.PositionChanged += _connection_PositionChanged;
                                                 _connection.ExceptionThrown += _connection_ExceptionThrown;
                                                 _connection.PlayStateChanged += _connection_PlayStateChanged;
                                                 // GetWindow gives null for an element that is not
                                                 // inside a window, and then no cleanup on close is
                                                 // hooked.
                                                 Window win = Window.GetWindow(e);
                                                 if (win != null)
                                                 {
                                                     win.Closing += Win_Closing;
                                                 }
                                                 // Captures the synchronization context of the thread
                                                 // running the command and hands the model a copter
                                                 // backed by the shared connection.
                                                 _copterModel = new CopterModel(SynchronizationContext.Current, null)
                                                 {
                                                     Name = "Playback",
                                                     Copter = new PlaybackEHCopter(_connection),
                                                     CopterId = Guid.NewGuid().ToString(),
                                                     MissionQueueManager=new MissionQueueManager()
                                                 };
                                                 // Publishes the playback copter model so that other
                                                 // view models can pick it up.
                                                 MessengerInstance.Send(new StartToPlaybackCopterMvvmMsg() { CopterModel = _copterModel });
                                             }
                                     ));
            }
        }
        /// <summary>
        /// Because this is async void, the handler returns at the await, so the stop message and
        /// the clearing of _copterModel happen after the Closing event has already been handled.
        /// </summary>
        async void Win_Closing(object sender, CancelEventArgs e)
        {

            (sender as Window).Closing -= Win_Closing;
            // The handler has already detached itself above, so a second Closing does not repeat
            // this cleanup.
            _connection.Close();
            _connection.PositionChanged -= _connection_PositionChanged;
            _connection.ExceptionThrown -= _connection_ExceptionThrown;
            _connection.PlayStateChanged -= _connection_PlayStateChanged;
            if (null != _copterModel)
            {
                await _copterModel.Copter.DisconnectAsync();
            }
            // The stop message is sent even when _copterModel is null.
            MessengerInstance.Send(new StopToPlayBackCopterMvvmMsg() { CopterModel = _copterModel });
            _copterModel = null;

        }

        ICommand _LoadFileCommand;
        public ICommand LoadFileCommand
        {
            get
            {
                return _LoadFileCommand ?? (_LoadFileCommand = new RelayCommand(
                                             async () =>
                                             {
                                                 System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
                                                 if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                                                 {
                                                     // Drops the current connection before switching
                                                     // files; AutoPlay false makes the new file load
                                                     // without starting playback.
                                                     await _copterModel.Copter.DisconnectAsync();
                                                     _connection.FileName = openFileDialog.FileName;
                                                     _connection.AutoPlay = false;
                                                     IsLoaded = false;
                                                     // Clearing ExceptionText lets any exception that
                                                     // ConnectAsync raises through ExceptionThrown mark
                                                     // this load as failed; for example, a bad file
                                                     // leaves the text set, so MaxPosition keeps its old
                                                     // value.
                                                     ExceptionText = null;
                                                     await _copterModel.Copter.ConnectAsync();
                                                     if (string.IsNullOrEmpty(ExceptionText))
                                                     {
                                                         MaxPosition = _connection.MaxPosition;
                                                     }
                                                     // Set to true even after a failed load; in that case
                                                     // the error is reported through ExceptionText.
                                                     IsLoaded = true;
                                                     LogHelper.MainLog.Debug("Data loaded.");
                                                 }
                                             }
                                     ));
            }
        }
        ICommand _PlayCommand;
        public ICommand PlayCommand
        {
            get
            {
                return _PlayCommand ?? (_PlayCommand = new RelayCommand(
                                             () =>
                                             {
                                                 LogHelper.MainLog.Debug("Playback===Position:");
                                                 // Plays from Position rather than from the
                                                 // connection's own position, so a position chosen on
                                                 // the slider is honoured.
                                                 _connection.Play(Position);
                                             }
                                     ));
            }
        }
        ICommand _PauseCommand;
        public ICommand PauseCommand
        {
            get
            {
                return _PauseCommand ?? (_PauseCommand = new RelayCommand(
                                             () =>
                                             {
                                                 LogHelper.MainLog.Debug("Playback===Pause:");
                                                 _connection.Pause();
                                             }
                                     ));
            }
        }
        ICommand _SliderMouseLeftButtonDownCommand;
        public ICommand SliderMouseLeftButtonDownCommand
        {
            get
            {
                return _SliderMouseLeftButtonDownCommand ?? (_SliderMouseLeftButtonDownCommand = new RelayCommand(
                                             () =>
                                             {
                                                 LogHelper.MainLog.Debug("Playback===Slider Down:");
                                                 // Pausing on press and playing from Position on
                                                 // release (below) makes the point where the drag
                                                 // ends the place where playback resumes.
                                                 _connection.Pause();
                                             }
                                     ));
            }
        }
        ICommand _SliderMouseLeftButtonUpCommand;
        public ICommand SliderMouseLeftButtonUpCommand
        {
            get
            {
                return _SliderMouseLeftButtonUpCommand ?? (_SliderMouseLeftButtonUpCommand = new RelayCommand(
                                             () =>
                                             {
                                                 LogHelper.MainLog.Debug("Playback===Slider Up:");
                                                 _connection.Play(Position);
                                             }
                                     ));
            }
        }
    }
}
