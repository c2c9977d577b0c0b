// Stand-in for the Windows API Code Pack's PowerManager (not served): the battery level the machine reports. Here it
// is read from the system's battery (/sys/class/power_supply/BAT*/capacity); with no battery, as the Code Pack does,
// reading the level throws InvalidOperationException. The level is read once a second while MonitorRequired is set.
using System;
using System.IO;
using System.Linq;
using System.Threading;

namespace Microsoft.WindowsAPICodePack.ApplicationServices
{
    public static class PowerManager
    {
        private static Timer _monitor;
        private static int _lastPercent = -1;

        public static event EventHandler BatteryLifePercentChanged;

        public static int BatteryLifePercent
        {
            get
            {
                var battery = Directory.Exists("/sys/class/power_supply")
                    ? Directory.GetDirectories("/sys/class/power_supply", "BAT*").FirstOrDefault() : null;
                if (battery == null)
                    throw new InvalidOperationException("The system has no battery.");
                return int.Parse(File.ReadAllText(Path.Combine(battery, "capacity")).Trim());
            }
        }

        public static bool MonitorRequired
        {
            get => _monitor != null;
            set
            {
                _monitor?.Dispose();
                _monitor = value ? new Timer(_ => Check(), null, 1000, 1000) : null;
            }
        }

        private static void Check()
        {
            int percent;
            try
            {
                percent = BatteryLifePercent;
            }
            catch (InvalidOperationException)
            {
                return;
            }
            if (Interlocked.Exchange(ref _lastPercent, percent) != percent)
                BatteryLifePercentChanged?.Invoke(null, EventArgs.Empty);
        }
    }
}
