using System;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    // Declared nowhere in the first commit; written from FlightControlViewModel2's pieces, which use them.

    /// <summary>FlightControlView4Ex moved or folded one of its floating windows.</summary>
    public class OperationRelativeChangedMvvmMsg
    {
        public Views.OperationRelative Relative { get; set; }
    }

    /// <summary>Shows or hides the video-address window of the flight screen.</summary>
    public class ShowVideoAddressViewMsg
    {
        public bool IsOpen { get; set; }
    }

    /// <summary>The big slot of the main window swaps the map and the video image.</summary>
    public class SwitchMapBetweenImageMvvmMsg
    {
        public System.Windows.Controls.ContentControl BigContainer { get; set; }
        public bool IsMapStretch { get; set; }
    }

    /// <summary>The main frame's network-disconnected event.</summary>
    public class MainFrameWinEventArgs : EventArgs
    {
    }
}

namespace PrireRa.IndustryToolDesktop.Managers
{
    /// <summary>
    /// Reconnects a copter of the login after the network came back (FlightControlViewModel2.OnWifiReconnectedIn5Seconds;
    /// declared nowhere): its link again, within the given time.
    /// </summary>
    public class CopterReconnectManager
    {
        private readonly LoginManager _loginManager;

        public CopterReconnectManager(LoginManager loginManager)
        {
            _loginManager = loginManager;
        }

        public async System.Threading.Tasks.Task<bool> Start(Models.CopterModel copterModel, int millisecondsTimeout)
        {
            var connecting = copterModel.Copter.ConnectAsync(copterModel.Adaptation);
            if (await System.Threading.Tasks.Task.WhenAny(connecting, System.Threading.Tasks.Task.Delay(millisecondsTimeout)) != connecting)
                return false;
            copterModel.StartHeartbeatJsonLoopIfNeeded(_loginManager.AccessToken);
            return copterModel.Copter.IsConnected;
        }
    }
}

namespace PrireRa.IndustryToolDesktop.Helpers
{
    /// <summary>
    /// FlightControlViewModel2.StartWayLineCommand2 disables its button a while: SetTag keeps the element's IsEnabled in
    /// its Tag and applies the change, GetTag hands the kept value back (on the element's thread).
    /// </summary>
    public static class ElementTagExtensions
    {
        public static void SetTag(this System.Windows.FrameworkElement element, Action<System.Windows.FrameworkElement> change)
        {
            element.Tag = element.IsEnabled;
            change(element);
        }

        public static void GetTag(this System.Windows.FrameworkElement element, Action<System.Windows.FrameworkElement, object> restore)
        {
            element.Dispatcher.Invoke(() => restore(element, element.Tag));
        }
    }
}
