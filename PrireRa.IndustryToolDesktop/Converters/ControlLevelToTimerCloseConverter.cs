/*
 * Opens or closes a bound Popup as a side effect of conversion and always returns null. Seven
 * bound values carry the old and new control levels, a location, a property name, an enabling flag
 * and the popup. When the flag is true and location equals property, the level change decides the
 * outcome: Idle or a rise closes the popup and stops the timer, while a drop or no change opens it
 * and restarts a 3-second DispatcherTimer. Timer_Tick later closes whichever popup was stored
 * last, so one converter instance tracks only one popup at a time.
 */
using System;
using PrireRa.Copter.ClientSdk.Model;
using System.Globalization;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

using PrireRa.IndustryToolDesktop.Views;

namespace PrireRa.IndustryToolDesktop.Converters
{
    class ControlLevelToTimerCloseConverter : OneWayMultiValueConverter
    {
        /// <summary>
        /// Created in the constructor, so per WPF rules it is tied to the dispatcher of the thread
        /// that builds the converter, and Tick runs on that thread.
        /// </summary>
        private readonly DispatcherTimer _timer;
        /// <summary>
        /// Set only inside Convert, just before the timer can be started, so it is assigned
        /// whenever Timer_Tick runs.
        /// </summary>
        private Popup _popup;

        public ControlLevelToTimerCloseConverter() : base()
        {
            _timer = new DispatcherTimer();
            _timer.Interval = TimeSpan.FromMilliseconds(3000); //3s计时器关闭
            _timer.Tick += Timer_Tick;
        }

        ~ControlLevelToTimerCloseConverter()
        {
            _timer.Tick -= Timer_Tick;
        }

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Requires exactly seven values with these types; values[5] acts as a gate and
            // values[6] must be a Popup.
            if (values.Length == 7 && values[0] is int && values[1] is int && values[2] is string && values[3] is string &&
                values[4] is string && values[5] is bool && values[6] is Popup)
            {
                int origin = (int)values[0];
                int newValue = (int)values[1];
                string location = values[3] as string;
                string property = values[4] as string;

                if ((bool)values[5])
                {
                    Popup popup = values[6] as Popup;
                    // Location and property are compared with a case-sensitive ==, unlike the
                    // case-insensitive match in the background and image converters.
                    if (popup != null && location == property)
                    {
                        _popup = popup;

                        int chaju = newValue - origin;
                        if (newValue == (int)OperationLevel.Idle)
                        {
                            // Idle closes the popup immediately and cancels any pending
                            // auto-close.
                            _timer.IsEnabled = false;
                            popup.IsOpen = false;
                        }
                        else if (chaju < 0)
                        {
                            //等级降低
                            _timer.IsEnabled = false;
                            // Disabling and then re-enabling resets a DispatcherTimer, so each
                            // qualifying update restarts the full 3 seconds instead of keeping the
                            // earlier deadline.
                            _timer.IsEnabled = true;
                            popup.IsOpen = true;
                        }
                        else if (chaju == 0)
                        {
                            //没变化
                            _timer.IsEnabled = false;
                            _timer.IsEnabled = true;
                            popup.IsOpen = true;
                        }
                        else
                        {
                            //等级升高
                            _timer.IsEnabled = false;
                            // A rise closes the popup at once and cancels any pending auto-close.
                            popup.IsOpen = false;
                        }
                    }
                }
            }
            // The return value carries no meaning; the converter's effect is the popup state it
            // sets.
            return null;
        }

        /// <summary>
        /// One-shot: it stops the timer, then closes the popup stored by the most recent qualifying
        /// conversion.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            _timer.IsEnabled = false;
            _popup.IsOpen = false;
        }
    }
}
