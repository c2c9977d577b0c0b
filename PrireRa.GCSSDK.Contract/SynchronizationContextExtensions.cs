using System;
using System.Runtime.CompilerServices;
using System.Threading;


namespace PrireRa
{
    public static class SynchronizationContextExtensions
    {
        //May need to dispatch on OnPropertyChanged to prevent the problem with WPF COM exception like this one
        //http://stackoverflow.com/questions/8942604/how-to-deal-with-ms-wpf-com-exception-on-dispatcher-thread
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void Post(this SynchronizationContext syncContext, Action action, Boolean executeWhenNull = true)
        {
			// With no context, the action runs inline or is dropped according to executeWhenNull.
			// When already on the target context, it also runs inline.
			if (syncContext == null)
			{
				if (executeWhenNull)
					action();
			}

			else if (SynchronizationContext.Current == syncContext)
			   action();
		    else
		    {
				// Queued and returns immediately; exceptions from the action surface on that
				// context, not here.
				syncContext.Post(state =>
				{
					action();
				}, null);
			}
        }
    }
}
