/*
 * Event data naming a changed device, its kind, and whether it arrived or was removed.
 */
using System;

namespace PrireRa.IndustryToolDesktop.Helpers
{
    public class USBDriveStateChangedEventArgs : EventArgs
    {
        public DeviceType DeviceType { get; set; }

        public DeviceChangedType ChangedType { get; set; }

        public string Name { get; set; }

    }
}
