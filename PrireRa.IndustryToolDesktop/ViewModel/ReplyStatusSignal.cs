/*
 * A ManualResetEventSlim whose constructor flag sets the initial signaled state, and which also
 * carries reply status fields for the waiting thread to read.
 */
using System.Threading;
using PrireRa.IndustryToolDesktop.Helpers;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
	public class ReplyStatusSignal : ManualResetEventSlim
	{
		public SonyViscaBufferHelper.WorkingState? WorkingState { get; set; }

		public SonyViscaBufferHelper.State? State { get; set; }

		public byte SDPercent { get; set; }

		public ReplyStatusSignal(bool bInitied): base(bInitied)
		{
		}
	}
}
