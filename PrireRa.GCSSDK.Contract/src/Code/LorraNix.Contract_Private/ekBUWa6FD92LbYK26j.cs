/*
 * Shows a MessageDialog with a stored text when a DispatcherTimer ticks. The tick handler checks
 * that the current thread has a CoreWindow, stops the timer so the dialog appears once until the
 * timer is started again, and queues ShowMessage on that window's dispatcher. Errors in the
 * handler are swallowed.
 */
using System;
using System.Runtime.CompilerServices;

using Windows.UI.Xaml;

using Windows.UI.Popups;
using Windows.UI.Core;

namespace Notices
{
    internal class DelayedNotice
    {
        static bool initialized;
        static string message;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void Initialize()
        {
        }

        #region static fields
        static DispatcherTimer timer;
        static DispatchedHandler showMessageHandler;
        #endregion

        #region static methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        static async void OnTimerTick(object sender, object args)
        {
            // Exceptions from an async void method go to the synchronization context rather than
            // to a caller, and the empty catch absorbs them here.
            try
            {
                // Returns before stopping the timer, so when the thread has no CoreWindow the
                // timer keeps running and a later tick tries again.
                if (CoreWindow.GetForCurrentThread() == null)
                    return;

                DelayedNotice.timer.Stop();

                CoreDispatcher dispatcher = CoreWindow.GetForCurrentThread().Dispatcher;
                // The handler delegate is created on first use and reused on later ticks.
                if (DelayedNotice.showMessageHandler == null)
                {
                    DelayedNotice.showMessageHandler = new DispatchedHandler(DelayedNotice.ShowMessage);
                }
                await dispatcher.RunAsync(CoreDispatcherPriority.Normal, DelayedNotice.showMessageHandler);
            }
            catch
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static async void ShowMessage()
        {
            // Uses DelayedNotice.message as the dialog text and awaits until the dialog is
            // dismissed.
            await new MessageDialog(DelayedNotice.message).ShowAsync();
        }
        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DelayedNotice()
        {
        }

        #region static constructors
        [MethodImpl(MethodImplOptions.NoInlining)]
        static DelayedNotice()
        {
        }
        #endregion
    }
}
