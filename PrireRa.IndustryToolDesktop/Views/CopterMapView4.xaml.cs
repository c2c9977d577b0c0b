/*
 * Exposes a bindable IsShowedPanel flag on the map control that switches between its full Panel
 * and its reduced MinPanel, so that one of them is visible whenever the flag has changed at least
 * once.
 */
using System.Windows;
using System.Windows.Controls;

using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;

using System.Windows.Media.TextFormatting;
using System.Windows.Resources;


using log4net;
using log4net.Config;
using log4net.Repository;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Security;
using GalaSoft.MvvmLight.Threading;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// CopterMapView4.xaml 的交互逻辑
    /// </summary>
    public partial class CopterMapView4 : UserControl
    {


        #region BindingProperty




        /// <summary>
        /// Bindings and styles set IsShowedPanelProperty directly and skip this wrapper, so the
        /// visibility switch lives in the property callback, not here.
        /// </summary>
        public bool IsShowedPanel
        {
            get { return (bool)GetValue(IsShowedPanelProperty); }
            set { SetValue(IsShowedPanelProperty, value); }
        }


        #endregion


        public CopterMapView4()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The callback fires only on changes, not for the default true, so until the first change
        /// both panels keep whatever Visibility the XAML gives them.
        /// </summary>
        public static readonly DependencyProperty IsShowedPanelProperty =
            DependencyProperty.Register("IsShowedPanel", typeof(bool), typeof(CopterMapView4), new PropertyMetadata(true, (s, e) =>
            {
                var obj = s as CopterMapView4;
                if (obj != null)
                {
                    var value = (bool)e.NewValue;
                    // Hidden rather than Collapsed keeps the panel's layout space reserved while
                    // it is invisible.
                    obj.Panel.Visibility  = value ? Visibility.Visible : Visibility.Hidden ;
                    obj.MinPanel.Visibility = !value ? Visibility.Visible : Visibility.Hidden;
                }



            }));


    }
}
