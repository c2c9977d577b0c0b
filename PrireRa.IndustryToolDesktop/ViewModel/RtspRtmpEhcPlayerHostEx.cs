/*
 * Intercepts one frame-data string. For "error of bad image format" it raises
 * ErrorOfBadImageFormatException and reports no frame; all other content goes to the base
 * analysis.
 */
using System;
using PrireRa.ImageControl;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
	public class RtspRtmpEhcPlayerHostEx : RtspRtmpEhcPlayerHost
	{
		public event EventHandler ErrorOfBadImageFormatException;

		protected override bool AnalyzeFrameDataString(string content, string url, out bool bHasGotFrame)
		{
			if (content == "error of bad image format")
			{
				bHasGotFrame = false;
				ErrorOfBadImageFormatException?.Invoke(this, EventArgs.Empty);
				return false;
			}
			return base.AnalyzeFrameDataString(content, url, out bHasGotFrame);
		}
	}
}
