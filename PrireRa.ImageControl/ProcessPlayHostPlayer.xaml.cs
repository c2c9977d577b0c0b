/*
 * A WPF control that embeds a Windows Forms Panel and hands the panel's native handle and size to
 * the ProcessPlayHostBase assigned to PlayerHost. On the first usable size change the host is
 * initialised with the panel; later size changes only resize it. Each new Source value starts
 * playback, but only once the control is loaded and the host initialised; before load, both steps
 * are queued at Loaded priority. The host is killed when the dispatcher shuts down or the control
 * is finalised. PlayerHost must be assigned before any of this reaches it.
 */
using System.Windows;
using System;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Forms.Integration;

namespace PrireRa.ImageControl
{
    /// <summary>
    /// Interaction logic for ProcessPlayHostPlayer.xaml
    /// </summary>
    public partial class ProcessPlayHostPlayer : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Reads the host directly, so it throws if PlayerHost has not been assigned.
        /// </summary>
        public bool IsInited => _PlayerHost.IsInited;

        private ProcessPlayHostBase _PlayerHost;

        public ProcessPlayHostBase PlayerHost
        {
            get => _PlayerHost;
            set
            {
                if (_PlayerHost != value)
                {
                    _PlayerHost = value;
                }
            }
        }

        private System.Windows.Forms.Panel _WinFormPanel;

        public System.Windows.Forms.Panel WinFormPanel
        {
            get => _WinFormPanel;
            protected set => _WinFormPanel = value;
        }

        public ProcessPlayHostPlayer()
        {
            InitializeComponent();
            Dispatcher.ShutdownStarted += Dispatcher_ShutdownStarted;

            // Exposes the Panel declared in the XAML under a stable public name.
            WinFormPanel = Panel;
        }

        ~ProcessPlayHostPlayer()
        {
            // Runs on the finalizer thread, which is the fallback if shutdown never ran
            // Dispatcher_ShutdownStarted.
            PlayerHost?.Kill();
            PlayerHost = null;
        }

        #region visit
        /// <summary>
        /// The WPF size in e is only checked for NaN; the size actually passed on is the WinForms
        /// panel's own Width and Height.
        /// </summary>
        private void Grid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (sender is FrameworkElement && e != null)
            {
                try
                {
                    if (!double.IsNaN(e.NewSize.Width))
                    {

                        if (!double.IsNaN(e.NewSize.Height))
                        {
                            if (!_PlayerHost.IsInited)
                            {
                                // The first size change initialises the host with the panel
                                // handle, so embedding only begins once the panel has a real
                                // handle and layout.
                                _PlayerHost.Init(Panel.Handle, new Size(Panel.Width, Panel.Height), 15);
                            }
                            else
                            {
                                _PlayerHost.UpdateSize(new Size(Panel.Width, Panel.Height));
                            }
                        }
                    }
                }
                catch
                {

                }
            }
        }

        private void Dispatcher_ShutdownStarted(object sender, EventArgs e)
        {
            // Unsubscribes first so the handler runs once per control even if shutdown is
            // signalled again.
            Dispatcher.ShutdownStarted -= Dispatcher_ShutdownStarted;
            PlayerHost?.Kill();
        }
        #endregion

        #region dp
        // Using a DependencyProperty as the backing store for Source.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty SourceProperty =
            DependencyProperty.Register("Source", typeof(string), typeof(ProcessPlayHostPlayer),
                new PropertyMetadata(string.Empty, async (s, e) =>
                 {
                     var view = s as ProcessPlayHostPlayer;

                     if (view != null)
                     {
                         var url = e.NewValue as string;
                         // Once loaded, a Source change on a host that is not yet initialised does
                         // nothing, and a later size change does not replay it.
                         if (view.IsLoaded)
                         {
                             if (view.PlayerHost != null && view.PlayerHost.IsInited)
                             {
                                 await view.PlayerHost.StartProcessAndPlay(url);
                             }
                         }
                         else
                         {
                             // Before load, the work is queued at Loaded priority so the panel has
                             // a handle when Init runs. The await finishes when the queued action
                             // reaches its own first await, not when playback has started.
                             await view.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Loaded, new Action(async () =>
                               {
                                   if (view.PlayerHost != null)
                                   {
                                       if (!view.PlayerHost.IsInited)
                                       {
                                           var p = view.Panel;
                                           // Initialises here because the deferred call may run
                                           // before any SizeChanged has done so.
                                           view.PlayerHost.Init(p.Handle, new Size(p.Width, p.Height), 15);
                                       }
                                       await view.PlayerHost.StartProcessAndPlay(url);
                                   }
                               }));
                         }
                     }

                 }));

        public string Source
        {
            get => (string)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        #endregion
    }
}
