/*
 * Backs a WPF dialog for saving a waypoint as a favorite. On construction it registers with the
 * MVVM Light messenger for ConfirmToSaveAsFavWaypointMvvmmsg and copies that message's name and
 * coordinates into bindable properties. Submit sends a DesireToSaveAsFavWaypointMvvmmsg with the
 * current values when the name is not empty, then closes the owning window with a true dialog
 * result. Cancel closes it with false. The messenger registration is removed in the finalizer.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GalaSoft.MvvmLight;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    class CollectionWaypointViewModel : ViewModelBase
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CollectionWaypointViewModel()
        {
            // Only confirm messages sent after this instance is constructed reach it, so the
            // fields fill only if the sender runs after construction.
            MessengerInstance.Register<ConfirmToSaveAsFavWaypointMvvmmsg>(this, OnConfirmToSaveFavWaypoint);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        ~CollectionWaypointViewModel()
        {
            MessengerInstance.Unregister(this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnConfirmToSaveFavWaypoint(ConfirmToSaveAsFavWaypointMvvmmsg obj)
        {
            FavWaypointName = obj.Name;
            Latitude = obj.Lat;
            Longitude = obj.Lng;
            Altitude = obj.Alt;
        }

        public string _favWaypointName;
        public float _altitude;
        public double _latitude;
        public double _longitude;
        public string FavWaypointName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _favWaypointName; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // MVVM Light's Set assigns the field and raises PropertyChanged only when the
                // value actually changes; false means no broadcast message is sent.
                base.Set<string>(ref this._favWaypointName, value, false, "FavWaypointName");
            }
        }
        public double Latitude
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _latitude; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                base.Set<double>(ref this._latitude, value, false, "Latitude");
            }
        }
        public double Longitude
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _longitude; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                base.Set<double>(ref this._longitude, value, false, "Longitude");
            }
        }
        public float Altitude
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _altitude; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                base.Set<float>(ref this._altitude, value, false, "Altitude");
            }
        }

        private ICommand _SubmitCommand = null;
        public ICommand SubmitCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The command is built once and cached, so every binding gets the same instance; e
                // is the element passed as CommandParameter and is used to find its window.
                return this._SubmitCommand ?? (this._SubmitCommand = new GalaSoft.MvvmLight.Command.RelayCommand<UIElement>(
                    e =>
                    {
                        // A null or empty name skips only the message; the dialog still closes
                        // with a true result.
                        if (!string.IsNullOrEmpty(FavWaypointName))
                        {
                            MessengerInstance.Send<DesireToSaveAsFavWaypointMvvmmsg>(new DesireToSaveAsFavWaypointMvvmmsg() { Name = FavWaypointName, Lat = Latitude, Lng = Longitude, Alt = Altitude });
                        }
                        // DialogResult can only be set on a window opened with ShowDialog.
                        Window win = Window.GetWindow(e);
                        win.DialogResult = true;
                        win.Close();
                    }));
            }
        }

        private ICommand _CancleCommand = null;
        public ICommand CancleCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._CancleCommand ?? (this._CancleCommand = new GalaSoft.MvvmLight.Command.RelayCommand<UIElement>(
                    e =>
                    {
                        // The same window lookup as Submit, but a false result marks dismissal,
                        // and no message is sent.
                        Window win = Window.GetWindow(e);
                        win.DialogResult = false;
                        win.Close();
                    }));
            }
        }

    }
}
