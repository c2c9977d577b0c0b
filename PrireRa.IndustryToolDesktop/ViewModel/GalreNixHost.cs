/*
 * Launches an external player for RTSP URLs, posts a custom window message to ask the player's
 * window for a screenshot, and reads the player's text output to tell whether frames are arriving;
 * the zoom overrides do nothing.
 */
using System;
using System.IO;
using PrireRa.ImageControl;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
	internal class GalreNixHost : WorkerPlayerHost
	{
		public enum WIN32_WndMessage_Ext
		{
			Screenshot = 0x408
		}

		public void ScreenShot()
		{
			if (_processContextCurr != null && _processContextCurr.HWnd != IntPtr.Zero)
			{
				// The message is posted rather than sent, so this call does not wait for the
				// player to handle it.
				PostMessage(_processContextCurr.HWnd, (int)WIN32_WndMessage_Ext.Screenshot, IntPtr.Zero, IntPtr.Zero);
			}
		}

		public override void StopZoomIn()
		{
		}

		public override void StopZoomOut()
		{
		}

		public override void ZoomIn()
		{
		}

		public override void ZoomOut()
		{
		}

		protected override string AddArguments(string url, string desiredWinName, IntPtr parenthWnd)
		{
			try
			{
				Uri uri = new Uri(url);
				string playerPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SYLANEXPlayWhd.exe");
				if (uri.Scheme.ToLower() == "rtsp")
				{
					return string.Format("{0} {1} {2} {3} {4} {5} {6} {7}",
						"rtspuri", desiredWinName, "200", "150", "--WindowLayoutFlavour=custom_windows_suffix", parenthWnd, url, playerPath);
				}
			}
			catch (Exception)
			{
				// A malformed URL makes the Uri constructor throw, which yields empty arguments
				// instead of falling back to the base arguments.
				return string.Empty;
			}
			return base.AddArguments(url, desiredWinName, parenthWnd);
		}

		protected override bool AnalyzeFrameDataString(string content, string url, out bool bHasGotFrame)
		{
			bHasGotFrame = false;
			if (string.IsNullOrEmpty(content))
			{
				return false;
			}
			// The base parser runs only when this format is not recognized.
			return TryParseAsGotFrame(content, out bHasGotFrame) || base.AnalyzeFrameDataString(content, url, out bHasGotFrame);
		}

		private bool TryParseAsGotFrame(string content, out bool bHasGotFrame)
		{
			bHasGotFrame = false;
			string[] array = content.Split('=');
			// The content needs at least four '='-separated parts: part 1 must be an integer
			// followed by " Hz", and part 3 an integer followed by " kb/s", for example " 128
			// kb/s" gives 128 and sets the frame flag, while " 0 kb/s" is still recognized but
			// leaves it false.
			if (array.Length > 3)
			{
				if (array[1].EndsWith(" Hz"))
				{
					int result = 0;
					if (!int.TryParse(array[1].Replace(" Hz", string.Empty), out result))
					{
						return false;
					}
				}
				else
				{
					return false;
				}
				if (array[3].EndsWith(" kb/s"))
				{
					int result2 = 0;
					if (!int.TryParse(array[3].Replace("(null) (avg=", string.Empty).Replace(" kb/s", string.Empty), out result2))
					{
						return false;
					}
					if (result2 > 0)
					{
						bHasGotFrame = true;
					}
					return true;
				}
				return false;
			}
			return false;
		}
	}
}
