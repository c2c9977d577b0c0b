/*
 * Reports the battery charge percentage through PowerChanged. Init subscribes to the PowerManager
 * change notification, turns on power monitoring and raises one event with the current value;
 * after that, each platform change is forwarded. Dispose removes the subscription and turns
 * monitoring off.
 */
using System;
using Microsoft.WindowsAPICodePack.ApplicationServices;

namespace PrireRa.IndustryToolDesktop.Managers
{
    class PowerNotifyManager
    {
        public event EventHandler<PowerStatusChangedEventArgs> PowerChanged;


        public PowerNotifyManager()
        {
        }


        public void Init()
        {
            PowerManager.BatteryLifePercentChanged += PowerManager_BatteryLifePercentChanged;
            // Stays at 100 if enabling monitoring or reading the percentage throws, so the first
            // event is still raised.
            var percent = 100;
            try
            {
                PowerManager.MonitorRequired = true;
                percent = PowerManager.BatteryLifePercent;
            }
            catch (Exception e)
            {
            }

            // Handlers attached after Init miss this initial value and only see later changes.
            PowerChanged?.Invoke(this, new PowerStatusChangedEventArgs { Percent = percent });
        }

        public void Dispose()
        {
            PowerManager.BatteryLifePercentChanged -= PowerManager_BatteryLifePercentChanged;
            try
            {
                PowerManager.MonitorRequired = false;
            }
            catch (Exception e)
            {
            }
        }

        private void PowerManager_BatteryLifePercentChanged(object sender, EventArgs e)
        {
            // Reads the percentage from PowerManager rather than from the event arguments.
            PowerChanged?.Invoke(this, new PowerStatusChangedEventArgs { Percent = PowerManager.BatteryLifePercent });
        }
    }

    public class PowerStatusChangedEventArgs
    {
        public int Percent { get; set; }
    }
}
