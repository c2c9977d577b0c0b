/*
 * Event data: a cancel flag for a confirmation request, and firmware update progress with percent,
 * state flag and error.
 */
using System;

namespace PrireRa.UserToolkit.Lib
{
	public class NeedConfirmOutsideEventArgs
	{
		public bool Cancel { get; set; }
	}

    public class FirmwareUpdateProgressEventArgs : EventArgs
    {
        public int Percent { get; set; }

        public FirmwareUpdateStateFlag Flag { get; set; }

        public Exception Exception { get; set; }
    }
}
