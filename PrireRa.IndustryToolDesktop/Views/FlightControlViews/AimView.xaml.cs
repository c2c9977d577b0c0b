/*
 * Aim overlay whose visibility follows map-stretch messages. It starts hidden, registers with the
 * default MVVM Light messenger, and is shown only while a SwitchMapBetweenImageMvvmMsg reports the
 * map as stretched.
 */
using PrireRa.CommercialServices.Models;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.ViewModel;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views.FlightControlViews
{
    /// <summary>
    /// 瞄准镜
    /// </summary>
    public partial class AimView : UserControl
    {
        public AimView()
        {
            InitializeComponent();
            // false is passed as the keep-alive flag, so this registration does not by itself hold
            // the view in memory.
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<SwitchMapBetweenImageMvvmMsg>(this, OnSwitchMapBetweenImage, false);
            // Stays hidden until the first message arrives.
            this.Visibility = Visibility.Hidden;
        }

        ~AimView()
        {
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Unregister(this);
        }

        private void OnSwitchMapBetweenImage(SwitchMapBetweenImageMvvmMsg msg)
        {
            this.Visibility = msg.IsMapStretch ? Visibility.Visible : Visibility.Hidden;
        }
    }
}
