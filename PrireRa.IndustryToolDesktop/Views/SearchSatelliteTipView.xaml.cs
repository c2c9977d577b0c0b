/*
 * Animated tip that stays collapsed until IsEnableAnimation becomes true, then starts the
 * "storyboard" resource and shows itself. Setting the property to false stops the animation and
 * collapses the control again. When the dispatcher begins shutting down, the control stops the
 * storyboard and unsubscribes from the shutdown event.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// SearchSatelliteTipView.xaml 的交互逻辑
    /// </summary>
    public partial class SearchSatelliteTipView : UserControl
    {
        private readonly Storyboard storyboard;

        public static readonly DependencyProperty IsEnableAnimationProperty = DependencyProperty.Register("IsEnableAnimation",
            typeof(bool),
            typeof(SearchSatelliteTipView),
            new PropertyMetadata(false, (s, e) =>
               {
                   // If the storyboard resource was not found, the change is ignored and the
                   // control keeps its current visibility.
                   if (s is SearchSatelliteTipView u && u.storyboard != null && e.NewValue != e.OldValue)
                   {
                       if (e.NewValue.Equals(true))
                       {
                           u.storyboard.Begin();
                           u.Visibility = Visibility.Visible;
                       }
                       else
                       {
                           u.storyboard.Stop();
                           u.Visibility = Visibility.Collapsed;
                       }
                   }
               }));

        public SearchSatelliteTipView()
        {
            InitializeComponent();

            // Starts hidden to match the false default of IsEnableAnimation.
            Visibility = Visibility.Collapsed;
            // TryFindResource returns null instead of throwing when no resource with this key is
            // in scope.
            storyboard = TryFindResource("storyboard") as Storyboard;
            Dispatcher.ShutdownStarted += Dispatcher_ShutdownStarted;
        }

        private void Dispose()
        {
            // Unsubscribes first so the dispatcher no longer references this control.
            Dispatcher.ShutdownStarted -= Dispatcher_ShutdownStarted;

            if (storyboard != null)
            {
                storyboard.Stop();
            }
        }

        private void Dispatcher_ShutdownStarted(object sender, EventArgs e)
        {
            Dispose();
        }

        public bool IsEnableAnimation
        {
            get { return (bool)GetValue(IsEnableAnimationProperty); }
            set { SetValue(IsEnableAnimationProperty, value); }
        }
    }
}
