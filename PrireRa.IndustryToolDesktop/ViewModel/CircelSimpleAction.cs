/*
 * Runs a flight action that circles a centre point chosen on the map. The centre arrives through
 * go-point messenger messages, or by dragging a marker, and the radius and rate are then sent to
 * the copter. Latitude and Longitude hold the centre in WGS84, while the map marker and
 * _desiredToSetPosition use GCJ02, and MyGMapControl converts in each direction.
 * CirclePositionSetCommand locks the centre, places the draggable marker and takes the radius from
 * the copter's distance to the centre. ExecuteCircleActionCommand sends the circle request, and
 * while IsExecuteCircleAction is true, every set of Rate or change of the radius value sends it
 * again.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.Views;
using GalaSoft.MvvmLight.Command;
using GMap.NET;
using GMap.NET.WindowsPresentation;

namespace PrireRa.IndustryToolDesktop.ViewModel { 
  internal class CircelSimpleAction : SimpleActionViewModelBase {
    ParamModel _CircleRadius;  // 绕行半径
    /// <summary>
    /// Gets keyboard focus from EnterActionCommand when it is non-null.
    /// </summary>
    readonly TextBox _transferFocusTextBox;

    public CircelSimpleAction() {
      // ExecuteCircleActionCommand sends only radii between MinValue and MaxValue. Below MinValue,
      // nothing is sent.
      _CircleRadius = new ParamModel{ Value = 20, MinValue = 10, MaxValue = 200 };
      _Rate = 40;
      
      // Go-point messages change the centre only while IsSetTheCenterPosition is false.
      MessengerInstance.Register<SetGoPointMvvmMsg>(this, this.OnSetGoPoint);
      MessengerInstance.Register<UnSetGoPointMvvmMsg>(this, this.OnUnSetGoPoint);
      // Radius edits resend the circle while it runs. Dispose removes this handler.
      CircleRadius.PropertyChanged += this.CircleRadius_PropertyChanged;
    }

    double _Longitude;
    double _Latitude;
    short _Rate;
    double _SliderPercent;
    bool _IsExecuteCircleAction;
    /// <summary>
    /// Created once by CirclePositionSetCommand and reused after that. Its Position is in map
    /// (GCJ02) coordinates.
    /// </summary>
    GMapMarker _markerCircleCenter;
    bool _IsSetTheCenterPosition;
    /// <summary>
    /// Pointer offset inside the marker at the moment of press or touch. Dragging uses it to keep
    /// the grabbed spot under the pointer.
    /// </summary>
    Point _deltaPoint;
    bool _isPressedMarker;
    bool _isTouchedMarker;
    bool _IsHasLatOrlng;
    /// <summary>
    /// Last go-point position, in map (GCJ02) coordinates. Null means there is nothing to place.
    /// </summary>
    PointLatLng? _desiredToSetPosition;


    /// <summary>
    /// True from CirclePositionSetCommand until ClearCirclePositionCommand or ClearAndReset. While
    /// it is true, go-point messages are ignored and OnLoadUI/OnUnloadUI move the marker on and off
    /// the map.
    /// </summary>
    public bool IsSetTheCenterPosition {
      get { return _IsSetTheCenterPosition; }
      set { this.Set(ref _IsSetTheCenterPosition, value); }
      }

    public bool IsExecuteCircleAction {
      get { return _IsExecuteCircleAction; }
      set { this.Set(ref _IsExecuteCircleAction, value); }
      }

    public double SliderPercent
    {
      get { return _SliderPercent; }
      set
      {
        this.Set(ref _SliderPercent, value);
        // The slider value keeps its sign, and 0.4 is added to its magnitude. For example, 0.5
        // gives (1.8+0.4)*100 = 220, and -0.5 gives -220. Zero falls into the else branch and
        // gives -40.
        if (SliderPercent > 0)
        {
          Rate = (short)(((SliderPercent * 3.6) + 0.4) * 100);
        }
        else
        {
          Rate = (short)(((SliderPercent * 3.6) - 0.4) * 100);
        }
      }
    }

    public short Rate
    {
      get { return _Rate; }
      set
      {
        Set(ref _Rate, value);
        // Every set, even with an unchanged value, resends the circle request while one is active,
        // so a rate change takes effect in flight.
        if (IsExecuteCircleAction) {
          ExecuteCircleActionCommand.Execute(null);
        }
      }
    }

    public bool IsHasLatOrlng
    {
      get { return _IsHasLatOrlng; }
      set { this.Set(ref _IsHasLatOrlng, value); }
      }

    public double Longitude
    {
      get
      {
        return _Longitude;
      }
      set
      {
        Set(ref _Longitude, value);
        // Only the coordinate just assigned is checked. Setting Longitude to 0 clears the flag
        // even if Latitude is non-zero.
        IsHasLatOrlng = !(Longitude == 0);
        if (null != _markerCircleCenter) {
          double lat = this.Latitude;
          double lng = this.Longitude;
          // Stored values are WGS84, and the marker needs GCJ02 map coordinates.
          MyGMapControl.ConverterLatLng(ref lat, ref lng, GpsDataType.WGS84, GpsDataType.GCJ02);
          _markerCircleCenter.Position = new PointLatLng(lat, lng);
        }
      }
    }

    public double Latitude
    {
      get { return _Latitude; }
      set
      {
        Set(ref _Latitude, value);
        IsHasLatOrlng = !(Latitude == 0);
        // Callers set Latitude before Longitude. The marker therefore briefly uses the new
        // latitude with the old longitude.
        if (null != _markerCircleCenter) {
          double lat = this.Latitude;
          double lng = this.Longitude;
          MyGMapControl.ConverterLatLng(ref lat, ref lng, GpsDataType.WGS84, GpsDataType.GCJ02);
          _markerCircleCenter.Position = new PointLatLng(lat, lng);
        }
      }
    }

    public ParamModel CircleRadius
    {
      get
      {
        return _CircleRadius;
      }
      set
      {
        Set(ref _CircleRadius, value);
      }
    }

    ICommand _CirclePositionSetCommand;
    public ICommand CirclePositionSetCommand => _CirclePositionSetCommand ?? (_CirclePositionSetCommand = new RelayCommand(
                                                  () => {
            if (null != CopterModel) {
              var mapContext = CopterModel.CopterMapContext;
              if (null != mapContext)
              {
                CpGMapMarker socketMarker = mapContext.CopterMarker;
                GMapControl map = socketMarker.Map;
                // Without a go-point, there is no centre to place, and nothing changes.
                if (!_desiredToSetPosition.HasValue) {
                  return;
                }
                MessengerInstance.Send(new DesireToHideGOMarkerMvvmMsg());

                // 记住距离
                double distance = MyGMapControl.CalcDistance(socketMarker.Position.Lat, socketMarker.Position.Lng, _desiredToSetPosition.Value.Lat, _desiredToSetPosition.Value.Lng);
                // Only the upper limit is enforced here. A distance under MinValue is stored
                // unchanged, and ExecuteCircleActionCommand then declines to send it.
                if (distance > CircleRadius.MaxValue) {
                  distance = (float)CircleRadius.MaxValue;
                }
                // Assigning Value raises PropertyChanged. If a circle is already running, this
                // resends it with the new radius.
                CircleRadius.Value = (float)distance;
                if (null == _markerCircleCenter)
                {
                  // Made at an empty position and placed on the map below. Later runs reuse this
                  // instance.
                  _markerCircleCenter = MarkUpdateHelper.CreateGmapMarker(PointLatLng.Empty, MarkerType.UserDefine, new MarkOfCircleCenter{ Visibility = Visibility.Visible });
                }
                // Attaches the mouse and touch drag handlers before the marker becomes visible.
                RegisterMarkerCircleCenter();
                _markerCircleCenter.Position = _desiredToSetPosition.Value;

                map.Markers.Add(_markerCircleCenter);
                // Locks the centre, so further go-point messages no longer move it.
                IsSetTheCenterPosition = true;

                // Keeps IsExecuteCircleAction in line with the copter's actual flight mode while a
                // centre is set.
                CopterModel.Copter.ModeChanged += this.Copter_ModeChanged;
              }
            }
                  },
                  false)
                );
    ICommand _ClearCirclePositionCommand;
    public ICommand ClearCirclePositionCommand => _ClearCirclePositionCommand ?? (_ClearCirclePositionCommand = new RelayCommand(
                                                    () => {
            if (null != CopterModel)
            {
              // Unlocking first lets go-point messages set the centre again.
              IsSetTheCenterPosition = false;
              UnregisterMarkerCircleCenter();
              var map = CopterModel.CopterMapContext?.CopterMarker?.Map;

              map?.Markers.Remove(_markerCircleCenter);
              // Longitude is zeroed last, so IsHasLatOrlng ends up false.
              Latitude = 0;
              Longitude = 0;
              _desiredToSetPosition = null;

              // The marker object is kept for reuse. Only its handlers, its map entry and the mode
              // subscription are removed.
              CopterModel.Copter.ModeChanged -= this.Copter_ModeChanged;
            }
                  },
                  false)
                  );
    ICommand _EnterActionCommand;
    public ICommand EnterActionCommand => _EnterActionCommand ?? (_EnterActionCommand = new RelayCommand(
                                            () => {
            _transferFocusTextBox?.Focus();
                  },
                  false)
                  );
    ICommand _IncreaseParamValueActionCommand;
    public ICommand IncreaseParamValueActionCommand => _IncreaseParamValueActionCommand ?? (_IncreaseParamValueActionCommand = new RelayCommand(
                                                        () => {
            // No limit is applied here. Through CircleRadius_PropertyChanged, a running circle is
            // resent, but only with in-range values.
            CircleRadius.Value++;
                  },
                  false)
                  );
    ICommand _DecreaseParamValueActionCommand;
    public ICommand DecreaseParamValueActionCommand => _DecreaseParamValueActionCommand ?? (_DecreaseParamValueActionCommand = new RelayCommand(
                                                        () => {
            CircleRadius.Value--;
                  },
                  false)
                  );

    ICommand _ExecuteCircleActionCommand;
    public ICommand ExecuteCircleActionCommand => _ExecuteCircleActionCommand ?? (_ExecuteCircleActionCommand = new RelayCommand(
                                                      async () => {
      // Does nothing for other copter types, or below an altitude of 15.
      var heli = CopterModel.Copter as EHCopter;
      if (null != heli && heli.Altitude >= 15) {

        float radius = CircleRadius.Value;
        if (radius >= CircleRadius.MinValue && radius <= CircleRadius.MaxValue) {
          // The radius is sent in hundredths, truncated. For example, 20 becomes 2000 and 12.345
          // becomes 1234. Latitude and Longitude are in WGS84.
          await heli.CircleAsync(Latitude, Longitude, (uint)(radius * 100), (short)Rate);
          // While circling, the centre marker can't be dragged.
          UnregisterMarkerCircleCenter();

          // Set only after the request completes. From then on, Rate and radius changes resend it.
          IsExecuteCircleAction = true;
        }
      }
                  },
                  false)
                  );
    ICommand _CancleCircleActionCommand;
    public ICommand CancleCircleActionCommand => _CancleCircleActionCommand ?? (_CancleCircleActionCommand = new RelayCommand(
                                                    () => {
                  (CopterModel.Copter as EHCopter)?.HoverAsync();

            // Hover is started without awaiting. Dragging is enabled again straight away, and the
            // centre stays locked.
            RegisterMarkerCircleCenter();

            IsExecuteCircleAction = false;
            _desiredToSetPosition = null;
                  },
                  false)
                  );

    public override void Dispose() {
      // Removes both go-point registrations, the radius handler and the drag handlers before the
      // base class cleans up.
      MessengerInstance.Unregister(this);
      CircleRadius.PropertyChanged -= this.CircleRadius_PropertyChanged;
      this.UnregisterMarkerCircleCenter();

      base.Dispose();
    }

    public override void OnLoadUI() {
      // The marker belongs on the map only while a centre is set.
      if (this.IsSetTheCenterPosition) {
        GMapControl map = this.CopterModel?.CopterMapContext?.CopterMarker?.Map;
        if (null != map && null != this._markerCircleCenter) {
          map.Markers.Add(this._markerCircleCenter);
        }
      }
    }

    public override void OnUnloadUI() {
      if (this.IsSetTheCenterPosition) {
        GMapControl map = this.CopterModel?.CopterMapContext?.CopterMarker?.Map;
        if (null != map && null != this._markerCircleCenter) {
          map.Markers.Remove(this._markerCircleCenter);
        }
      }
    }

    public override void ClearAndReset() {
      this.UnregisterMarkerCircleCenter();
      var copter = this.CopterModel?.Copter;
      if (null != copter) {
        copter.ModeChanged -= this.Copter_ModeChanged;
      }
      // Must run before IsSetTheCenterPosition is cleared, because OnUnloadUI removes the marker
      // only when that flag is true.
      this.OnUnloadUI();
      this.IsSetTheCenterPosition = false;
      this._desiredToSetPosition = null;
    }

    private void HandleCenterPosition(PointLatLng position) {
      // PointLatLng.Empty means no go-point. The coordinates are then zeroed and the pending
      // position is dropped.
      if (position != PointLatLng.Empty) {
        double lat = position.Lat;
        double lng = position.Lng;
        // Map positions are GCJ02. The copter needs WGS84, and the raw map point is kept for
        // placing the marker.
        MyGMapControl.ConverterLatLng(ref lat, ref lng, GpsDataType.GCJ02, GpsDataType.WGS84);
        this.Latitude = lat;
        this.Longitude = lng;
        _desiredToSetPosition = position;
      }
      else {
        this.Latitude = this.Longitude = 0;
        _desiredToSetPosition = null;
      }
    }

    private void RegisterMarkerCircleCenter() {
      // Without a marker or a shape, nothing is attached. Each call adds one more set of handlers.
      if (null != _markerCircleCenter) {
        UIElement shape = _markerCircleCenter.Shape;
        if (null != shape) {
          shape.MouseLeftButtonDown += this.Shape_MouseLeftButtonDown;
          shape.MouseMove += this.Shape_MouseMove;
          shape.MouseLeftButtonUp += this.Shape_MouseLeftButtonUp;
          shape.TouchDown += this.Shape_TouchDown;
          shape.TouchMove += this.Shape_TouchMove;
          shape.PreviewStylusDown += this.Shape_StylusDown;
          shape.TouchUp += this.Shape_TouchUp;
        }
      }
    }
    private void UnregisterMarkerCircleCenter() {
      if (null != _markerCircleCenter) {
        UIElement shape = _markerCircleCenter.Shape;
        if (null != shape) {
          shape.MouseMove -= this.Shape_MouseMove;
          shape.MouseLeftButtonDown -= this.Shape_MouseLeftButtonDown;
          shape.MouseLeftButtonUp -= this.Shape_MouseLeftButtonUp;
          shape.TouchDown -= this.Shape_TouchDown;
          shape.TouchMove -= this.Shape_TouchMove;
          shape.PreviewStylusDown -= this.Shape_StylusDown;
          shape.TouchUp -= this.Shape_TouchUp;
        }
      }
    }
    /// <summary>
    /// Moves the pointer position by (width/2 − grab X, height − grab Y), so the point lands on the
    /// marker's bottom-centre. For example, with a 30x40 marker grabbed at (10,35) and the pointer
    /// at map (200,300), this gives (205,305). That point becomes the new centre.
    /// </summary>
    private void FavUpdatePointByElement(Point clickPoint, FrameworkElement element) {
      // 目标在地图上的像素坐标
      clickPoint.X += (element.Width / 2) - _deltaPoint.X;
      clickPoint.Y += element.Height - _deltaPoint.Y;
      // Pixel values are truncated to int before conversion. The result is in map (GCJ02)
      // coordinates.
      PointLatLng latlng = this.CopterModel.CopterMapContext.CopterMarker.Map.FromLocalToLatLng((int)clickPoint.X, (int)clickPoint.Y);
      _markerCircleCenter.Position = latlng;

      double lat = latlng.Lat;
      double lng = latlng.Lng;
      // The setters convert the value back to GCJ02 and set the marker again, to the same point.
      MyGMapControl.ConverterLatLng(ref lat, ref lng, GpsDataType.GCJ02, GpsDataType.WGS84);
      Latitude = lat;
      Longitude = lng;
    }

    private void Shape_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
      // Moves map panning to the middle button, so a left-button drag moves the marker instead of
      // the map.
      CopterModel.CopterMapContext.CopterMarker.Map.DragButton = MouseButton.Middle;
      FrameworkElement marker = sender as FrameworkElement;
      if (null != marker) {
        _deltaPoint = e.GetPosition(marker);
        _isPressedMarker = true;
        // Capture keeps MouseMove events coming even when the pointer outruns the marker.
        Mouse.Capture(marker);
        e.Handled = true;
      }
    }
    private void Shape_MouseMove(object sender, System.Windows.Input.MouseEventArgs e) {
      // Tracks only drags that began on the marker with the left button still held.
      if (_isPressedMarker && MouseButtonState.Pressed == Mouse.LeftButton) {
        FrameworkElement marker = sender as FrameworkElement;
        if (null != marker) {
          var map = CopterModel.CopterMapContext.CopterMarker.Map;
          Point clickPoint = e.GetPosition(map);
          FavUpdatePointByElement(clickPoint, marker);
        }
      }
    }
    private void Shape_MouseLeftButtonUp(object sender, MouseButtonEventArgs e) {
      var map = CopterModel.CopterMapContext.CopterMarker.Map;
      // Restores left-button panning on any release, then centres the map on where the marker was
      // dropped.
      map.DragButton = MouseButton.Left;
      if (sender is FrameworkElement) {
        map.Position = _markerCircleCenter.Position;
        _isPressedMarker = false;
        Mouse.Capture(null);
      }
    }

    private void Shape_TouchDown(object sender, TouchEventArgs e) {
      FrameworkElement marker = sender as FrameworkElement;
      if (null != marker) {
        _deltaPoint = e.GetTouchPoint(marker).Position;
        _isTouchedMarker = true;
        // Touch capture keeps TouchMove events on this marker while the finger moves off it.
        marker.CaptureTouch(e.TouchDevice);
      }
      GMapControl map = this.CopterModel.CopterMapContext.CopterMarker.Map;
      // Map touch and manipulation stay disabled until TouchUp, so the map doesn't pan under the
      // drag.
      map.TouchEnabled = false;
      map.IsManipulationEnabled = false;
      
      e.Handled = true;
    }
    private void Shape_TouchMove(object sender, TouchEventArgs e) {
      if (_isTouchedMarker) {
        FrameworkElement marker = sender as FrameworkElement;
        if (null != marker) {
          var map = CopterModel.CopterMapContext.CopterMarker.Map;
          Point clickPoint = e.GetTouchPoint(map).Position;
          FavUpdatePointByElement(clickPoint, marker);
        }
      }
      e.Handled = true;
    }
    private void Shape_TouchUp(object sender, TouchEventArgs e) {
      FrameworkElement marker = sender as FrameworkElement;
      if (null != marker && _isTouchedMarker) {
        _isTouchedMarker = false;
        marker.ReleaseTouchCapture(e.TouchDevice);
      }
      GMapControl map = this.CopterModel.CopterMapContext.CopterMarker.Map;
      // Re-enables map touch panning, even if the touch did not start a marker drag.
      map.TouchEnabled = true;
      map.IsManipulationEnabled = true;
      e.Handled = true;
    }
    private void Shape_StylusDown(object sender, StylusDownEventArgs e) {
      e.Handled = true; // 使用触摸时有一些时候会一直调用该方法，阻止之
    }

    private void Copter_ModeChanged(object sender, ValueChangedEventArgs<FlightMode> e) {
      // Any change away from CIRCLE mode, such as the hover from CancleCircleActionCommand, stops
      // the automatic resends.
      this.IsExecuteCircleAction = e.NewValue == FlightMode.CIRCLE;
    }

    private void CircleRadius_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
      // Only changes to the radius Value resend, and only while a circle is running.
      if (e.PropertyName == "Value" && this.IsExecuteCircleAction) {
        this.ExecuteCircleActionCommand.Execute(null);
      }
    }

    private void OnSetGoPoint(SetGoPointMvvmMsg msg) {
      // A new go-point also stops automatic resends until the circle is started again.
      if (!this.IsSetTheCenterPosition) {
        this.IsExecuteCircleAction = false;
        this.HandleCenterPosition(msg.Position);
      }
    }

    private void OnUnSetGoPoint(UnSetGoPointMvvmMsg msg) {
      if (!this.IsSetTheCenterPosition) {
        this.HandleCenterPosition(PointLatLng.Empty);
      }
    }
  }
}
