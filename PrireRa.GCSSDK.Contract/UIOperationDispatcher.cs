/*
 * Keeps one static SynchronizationContext, shared by every instance and subclass, and captures it
 * lazily from the thread that first reads it. Actions go through the Post extension: they run
 * inline when already on that context or when there is none, and are queued otherwise.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading;


namespace PrireRa
{
	public class UIOperationDispatcher
	{
		private static SynchronizationContext _UISyncContext;

		protected static SynchronizationContext UISyncContext
		{
			[MethodImpl(MethodImplOptions.AggressiveInlining)]
			get
			{
				// While the field is null, each read tries the capture again, so a read from a
				// thread with no context leaves it null and actions run on the caller's thread.
				if (_UISyncContext == null)
				{
					_UISyncContext = SynchronizationContext.Current;
					Debug.Assert(_UISyncContext != null, "UISyncContext is NULL. Call PostToUIThread");
				}

				return _UISyncContext;
			}
			[MethodImpl(MethodImplOptions.AggressiveInlining)]
			set { _UISyncContext = value; }
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		protected void PostToUIThread(Action action, Boolean executeWhenUISyncContextIsNull = true)
		{
			UISyncContext.Post(action, executeWhenUISyncContextIsNull);
		}



	}
}
