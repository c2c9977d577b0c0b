/*
 * Backs a dialog where the user picks a start position for a simulated copter, either by clicking
 * the map or by editing latitude and longitude. Every click moves a single marker and stores the
 * point in _startPosition, which the coordinate setters also rebuild. Submit converts that point
 * from the map's GCJ02 coordinates to WGS84 and resets a FakeCopter2 there at altitude zero.
 * Locating the drone does the reverse conversion to center the map. Submit and cancel both close
 * the owning window.
 */
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.Views;
using GalaSoft.MvvmLight.Command;
using GMap.NET;
using GMap.NET.WindowsPresentation;
using System;
using System.Windows.Input;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    public class SetFakeCopterStartPositionViewModel : MapAndCopterRefViewModelBase2
    {
        #region 字段定义区

        private WpGMapMarker _marker;
        /// <summary>
        /// Null until a click or a coordinate edit; submit skips the copter reset while it is null.
        /// </summary>
        private PointLatLng? _startPosition = null;
        private Double _Latitude;
        private Double _Longitude;
        private ICommand _SubmitSetCommand;
        private ICommand _CancelSetCommand;
        private ICommand _LocateDroneCommand;

        #endregion

        #region 属性定义区

        public Double Latitude
        {
            get => this._Latitude;
            set
            {
                // Set returns false for an unchanged value, so _startPosition is rebuilt only on a
                // real change, pairing the new latitude with the current Longitude.
                if (base.Set(() => this.Latitude, ref this._Latitude, value))
                {
                    this._startPosition = new PointLatLng(this._Latitude, this.Longitude);
                }
            }
        }

        public Double Longitude
        {
            get => this._Longitude;
            set
            {
                if (base.Set(() => this.Longitude, ref this._Longitude, value))
                {
                    this._startPosition = new PointLatLng(this.Latitude, this._Longitude);
                }
            }
        }

        public ICommand SubmitSetCommand => this._SubmitSetCommand ?? (this._SubmitSetCommand = new RelayCommand<System.Windows.UIElement>((e) =>
           {
               LogHelper.MainLog.Debug("位置设置_确定按钮触发");

               // Only a FakeCopter2 selection with a chosen position is moved. Otherwise the
               // window still closes and nothing changes.
               if (this.SelectedCopter is FakeCopter2 fakeCopter && this._startPosition.HasValue)
                {
                   var pos = this._startPosition.Value;
                   double lat = pos.Lat, lng = pos.Lng;
                   // Map points are GCJ02 while the copter takes WGS84, so the point is converted
                   // in place before use.
                   MyGMapControl.ConverterLatLng(ref lat, ref lng, GpsDataType.GCJ02, GpsDataType.WGS84);

                    fakeCopter.ResetPosition(lat, lng, 0f);
                }

                // e is the command parameter. GetWindow returns null when it is not inside a
                // window, and then nothing is closed.
                System.Windows.Window window = System.Windows.Window.GetWindow(e);
                if (window != null)
                {
                    window.DialogResult = true;
                    window.Close();
                }
           }));

        public ICommand CancelSetCommand => this._CancelSetCommand ?? (this._CancelSetCommand = new RelayCommand<System.Windows.UIElement>((e) =>
        {
            LogHelper.MainLog.Debug("位置设置_取消 按钮触发");
            // Dropping the pending point means a later submit on this instance has nothing to
            // apply until a new click or edit.
            this._startPosition = null;

            System.Windows.Window window = System.Windows.Window.GetWindow(e);
            if (window != null)
            {
                window.DialogResult = true;
                window.Close();
            }
         }));

        public ICommand LocateDroneCommand => this._LocateDroneCommand ?? (this._LocateDroneCommand = new RelayCommand(() =>
        {
            LogHelper.MainLog.Debug("定位飞机按钮触发");
            if (this.SelectedCopter != null)
            {
                var pos = (PrireRa.Geography.ILocation2D)this.SelectedCopter;
                var  lat = pos.Latitude;
                var lng = pos.Longitude;
                // The copter reports WGS84, so the position is converted to GCJ02 before the map
                // is centered on it.
                MyGMapControl.ConverterLatLng(ref lat, ref lng, GpsDataType.WGS84, GpsDataType.GCJ02);

                this.MapView.Position = new PointLatLng(lat, lng);
            }
            else
            {
                PrireRaMessageBox.Show(App.LangMgr.GetResource("Err_飞机不可用"));
            }
        }));

        #endregion

        #region 构造函数

        public SetFakeCopterStartPositionViewModel()
        {
        }

        #endregion

        #region 私有事件处理函数区

        protected override void OnMapView_MouseClick(object sender, MapClickEventArgs e)
        {
            LogHelper.MainLog.Debug("地图被鼠标单击");

            PointLatLng point = e.Poistion;
            // Only one marker exists: the first click creates it, and later clicks move it and
            // refresh its map position.
            if (_marker == null)
            {
                this._marker = this.CreateMarker(point, 50);
                this.Markers.Add(this._marker);
            }
            else
            {
                this._marker.Position = point;
                this.RefreshMissionLatLng(this._marker);
            }

            this._startPosition = point;
            // Setting Latitude briefly pairs the new latitude with the old longitude, and the next
            // line completes the pair. For unchanged values the setters do nothing, and the point
            // assigned just above stands.
            this.Latitude = point.Lat;
            this.Longitude = point.Lng;
        }
        #endregion
    }
}
