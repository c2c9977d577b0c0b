/*
 * A joystick-style control: a mouse press or touch on the inner ellipse moves a handle through
 * HandlerTranslateTransform, clamped to a circle of radius half the width of SmallerEllipse, and
 * maps the handle position to Steering and Advance values from 1100 to 1900, with 1500 at the
 * centre. The down, move and up handlers share _isPressed and the two reused event-args objects,
 * raising PositionMoved on moves and releases and MouseOrTouchDownOrUp on presses and releases.
 * Loaded has to run before any press, because it sets _relativeElement and _radius.
 * ReleaseAllCaptures ends an active press when the control unloads, is hidden, stops hit-testing
 * or its window deactivates.
 */
using System;
using System.Configuration.Assemblies;
using System.Diagnostics.CodeAnalysis;
using System.Runtime;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using PrireRa.IndustryToolDesktop.Models;

namespace PrireRa.IndustryToolDesktop.Views
{
    #region  微调控件

    /// <summary>
    /// 微调控件
    /// </summary>
    public sealed partial class MicroCtrlView4 : UserControl
    {
        #region  变量

        /// <summary>
        /// 记录按下鼠标时的坐标值
        /// </summary>
        private Point _pointBegin;

        /// <summary>
        /// 按下鼠标返回true
        /// </summary>
        private bool _isPressed;

        /// <summary>
        /// 鼠标移动事件参数
        /// </summary>
        private readonly ControlMovedEventArgs _eventArgs;

        /// <summary>
        /// 鼠标按下或弹起事件参数
        /// </summary>
        private readonly ControlMouseDownOrUpEventArgs _downOrUpEventArgs;

        /// <summary>
        /// 圆半径长度
        /// </summary>
        private double _radius;

        /// <summary>
        /// 相对元素
        /// </summary>
        private FrameworkElement _relativeElement;

        #region  获得鼠标Down或TouchDown的控件

        /// <summary>
        /// 鼠标按下的控件
        /// </summary>
        private UIElement _mouseDownElement;

        /// <summary>
        /// TouchDown的控件
        /// </summary>
        private UIElement _touchDownElement;

        #endregion
        #endregion

        #region  属性

        #region  方向舵转向参数

        /// <summary>
        /// 转向1100-1900
        /// </summary>
        private ushort _steering;
        /// <summary>
        /// 转向1100-1900
        /// </summary>
        public ushort Steering
        {
            get
            {
                return _steering;
            }
            // The setter is private, so only the pointer handlers, ReleaseAllCaptures and Reset
            // change this value.
            private set
            {
                _steering = value;
            }
        }
        #endregion

        #region  方向舵前进参数

        /// <summary>
        /// 前进1100-1900
        /// </summary>
        private ushort _advance;
        /// <summary>
        /// 前进1100-1900
        /// </summary>
        public ushort Advance
        {
            get
            {
                return _advance;
            }
            private set
            {
                _advance = value;
            }
        }
        #endregion
        #endregion

        #region  事件

        /// <summary>
        /// 微调控件位置改变事件
        /// </summary>
        public event EventHandler<ControlMovedEventArgs> PositionMoved;

        /// <summary>
        /// 鼠标或TouchDown事件
        /// </summary>
        public event EventHandler<ControlMouseDownOrUpEventArgs> MouseOrTouchDownOrUp;
        #endregion

        #region  构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        public MicroCtrlView4()
        {
            // Both values start at 1500, the centre value that Reset and every release also
            // restore.
            _steering = 1500;
            _advance = 1500;
            InitializeComponent();

            try
            {
                // These two argument objects are created once and reused for every raise, so
                // subscribers get the same instances each time and must copy any values they want
                // to keep.
                _eventArgs = new ControlMovedEventArgs();
                _downOrUpEventArgs = new ControlMouseDownOrUpEventArgs();
                // When the dispatcher shuts down, Dispatcher_ShutdownStarted calls Dispose to
                // detach these handlers.
                Dispatcher.ShutdownStarted += Dispatcher_ShutdownStarted;
                Loaded += MicroCtrlView_Loaded;
                Unloaded += MicroCtrlView_Unloaded;
                IsVisibleChanged += MicroCtrlView_IsVisibleChanged;
                IsHitTestVisibleChanged += MicroCtrlView_IsHitTestVisibleChanged;
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region  方法

        #region  取消事件订阅

        /// <summary>
        /// Removes the Loaded, ShutdownStarted, IsVisibleChanged and IsHitTestVisibleChanged
        /// subscriptions made in the constructor; Dispatcher_ShutdownStarted calls it after
        /// detaching the window handler.
        /// </summary>
        public void Dispose()
        {
            Loaded -= MicroCtrlView_Loaded;
            Dispatcher.ShutdownStarted -= Dispatcher_ShutdownStarted;
            IsVisibleChanged -= MicroCtrlView_IsVisibleChanged;
            IsHitTestVisibleChanged -= MicroCtrlView_IsHitTestVisibleChanged;
        }
        #endregion

        /// <summary>
        /// 对外释放微调控件，回归初始状态
        /// </summary>
        public void Reset()
        {
            // Recentres the handle and sets both values to 1500. It raises no events and leaves
            // _isPressed and any pointer capture unchanged.
            HandlerTranslateTransform.X = 0;
            HandlerTranslateTransform.Y = 0;
            Steering = 1500;
            Advance = 1500;
        }

        /// <summary>
        /// 释放所有鼠标或TouchDown捕获
        /// </summary>
        private void ReleaseAllCaptures()
        {
            // Acts only while a press is active, so when several triggers arrive in a row (for
            // example hidden, then unloaded), the events are raised only once.
            if (_isPressed)
            {
                HandlerTranslateTransform.X = 0;
                HandlerTranslateTransform.Y = 0;
                Steering = 1500;
                Advance = 1500;
                _eventArgs.Steering = Steering;
                _eventArgs.Advance = Advance;
                // Subscribers receive the centred 1500/1500 values before the release notification
                // below.
                PositionMoved?.Invoke(this, _eventArgs);

                // Mouse and touch are checked separately; if both elements are recorded,
                // MouseOrTouchDownOrUp is raised once for each.
                if (_mouseDownElement != null)
                {
                    _mouseDownElement?.ReleaseMouseCapture();
                    _mouseDownElement = null;
                    _downOrUpEventArgs.IsMouseOrTouchDown = false;
                    MouseOrTouchDownOrUp?.Invoke(this, _downOrUpEventArgs);
                }

                if (_touchDownElement != null)
                {
                    _touchDownElement?.ReleaseAllTouchCaptures();
                    _touchDownElement = null;
                    _downOrUpEventArgs.IsMouseOrTouchDown = false;
                    MouseOrTouchDownOrUp?.Invoke(this, _downOrUpEventArgs);
                }
                _isPressed = false;
            }
        }

        /// <summary>
        /// 修正伸到圆外的坐标点
        /// </summary>
        /// <param name="point"></param>
        /// <param name="zeroPoint"></param>
        /// <param name="radius"></param>
        private void FixIfOverCircleRange(ref Point point, Point zeroPoint, double radius)
        {
            // These are the offsets of the point from the circle centre.
            var xDecimals = point.X - zeroPoint.X;
            var yDecimals = point.Y - zeroPoint.Y;

            // This is the straight-line distance from the centre. Example with radius 50 and
            // offset (60, 80): the distance is 100, which is more than 50, so xNew = 60 / 100 * 50
            // = 30 and yNew = +sqrt(2500 - 900) = 40, and the point is moved to centre + (30, 40).
            // Points on or inside the circle are left unchanged.
            var distanceRatio = Math.Sqrt(Math.Pow(xDecimals, 2) + Math.Pow(yDecimals, 2));
            if (distanceRatio > radius)
            {
                //修正超过圆圈外的坐标点
                var xNew = xDecimals / distanceRatio * radius;
                // y is taken from the circle equation and keeps the sign of the original offset.
                // When yDecimals is 0, Sign gives 0 and xNew is already ±radius.
                var yNew = Math.Sign(yDecimals) * Math.Sqrt(Math.Pow(radius, 2) - Math.Pow(xNew, 2));
                point.X = xNew + zeroPoint.X;
                point.Y = yNew + zeroPoint.Y;
            }
        }
        #endregion

        #region  事件处理程序

        #region  自身事件

        /// <summary>
        /// 控件加载事件
        /// </summary>
        private void MicroCtrlView_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The routed event and source are stored in the reused arguments, so every later
                // raise reports this control as the source.
                _eventArgs.RoutedEvent = e.RoutedEvent;
                _eventArgs.Source = this;
                _downOrUpEventArgs.RoutedEvent = e.RoutedEvent;
                _downOrUpEventArgs.Source = this;

                // SmallerEllipse is the coordinate reference for all pointer handlers. The radius
                // comes from its ActualWidth at load time and is only set here.
                _relativeElement = SmallerEllipse;
                _radius = _relativeElement.ActualWidth / 2;

                // GetWindow returns null when the control is not hosted in a window; in that case
                // no deactivation handler is attached.
                var win = Window.GetWindow(this);
                if (win != null)
                    win.Deactivated += Win_Deactivated;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 控件卸载事件
        /// </summary>
        private void MicroCtrlView_Unloaded(object sender, RoutedEventArgs e)
        {
            // Unloading ends any press, so the handle recentres and subscribers receive 1500/1500.
            ReleaseAllCaptures();
        }

        /// <summary>
        /// 控件显示状态改变事件
        /// </summary>
        private void MicroCtrlView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // NewValue is a boxed bool, so Equals(false) is true only when the control becomes
            // hidden; becoming visible does nothing.
            if (e.NewValue.Equals(false))
            {
                ReleaseAllCaptures();
            }
        }

        /// <summary>
        /// 控件命中状态改变事件
        /// </summary>
        private void MicroCtrlView_IsHitTestVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue.Equals(false))
            {
                ReleaseAllCaptures();
            }
        }

        /// <summary>
        /// 主线程关闭事件
        /// </summary>
        private void Dispatcher_ShutdownStarted(object sender, EventArgs e)
        {
            // The window handler is detached here, because Dispose only removes the handlers that
            // the constructor attached.
            var win = Window.GetWindow(this);
            if (win != null)
                win.Deactivated -= Win_Deactivated;
            Dispose();
        }

        /// <summary>
        /// 活动窗口失活事件
        /// </summary>
        private void Win_Deactivated(object sender, EventArgs e)
        {
            ReleaseAllCaptures();
        }
        #endregion

        #region  自身控件-鼠标
        /// <summary>
        /// 小圆鼠标按下事件
        /// </summary>
        private void Ellipse_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The position is relative to SmallerEllipse, so (0,0) is its top-left corner and
            // (_radius, _radius) is its centre.
            _pointBegin = e.GetPosition(_relativeElement);

            //修正坐标
            var pointZero = new Point(_radius, _radius);
            FixIfOverCircleRange(ref _pointBegin, pointZero, _radius);

            // The handle translation is the offset from the centre, so the resting handle sits at
            // (0,0).
            HandlerTranslateTransform.X = _pointBegin.X - _radius;
            HandlerTranslateTransform.Y = _pointBegin.Y - _radius;

            //X->r / width, _pointBegin.X->1100 - 1900
            var partition = 800;
            // With a 100-wide ellipse (radius 50), x = 50 gives 1100 + 800 * 0.5 = 1500, x = 0
            // gives 1100 and x = 100 gives 1900. The cast truncates, so x = 33.3 gives 1366.
            // Advance is scaled by ActualHeight, and screen y grows downward, so the top edge
            // gives 1100 and the bottom edge gives 1900.
            Steering = (ushort)(1100 + partition * (_pointBegin.X / _relativeElement.ActualWidth)); //左右
            Advance = (ushort)(1100 + partition * (_pointBegin.Y / _relativeElement.ActualHeight)); //前后
            _isPressed = true;

            var fromSender = sender as UIElement;
            // Capturing the mouse keeps move and up events coming to this element even when the
            // pointer leaves the ellipse; the clamping then holds the handle on the rim.
            fromSender?.CaptureMouse();

            _eventArgs.RoutedEvent = e.RoutedEvent;
            _mouseDownElement = fromSender;
            _downOrUpEventArgs.IsMouseOrTouchDown = true;
            // A press raises only MouseOrTouchDownOrUp. Subscribers get the new Steering and
            // Advance values through PositionMoved on the first move.
            MouseOrTouchDownOrUp?.Invoke(this, _downOrUpEventArgs);
        }

        /// <summary>
        /// 小圆鼠标移动事件
        /// </summary>
        private void Ellipse_MouseMove(object sender, MouseEventArgs e)
        {
            // The button state is checked as well, so a move that arrives while the left button is
            // no longer held does not move the handle.
            if (_isPressed && Mouse.LeftButton == MouseButtonState.Pressed)
            {
                var point = e.GetPosition(_relativeElement);

                //修正坐标
                var pointZero = new Point(_radius, _radius);
                FixIfOverCircleRange(ref point, pointZero, _radius);

                HandlerTranslateTransform.X = point.X - _radius;
                HandlerTranslateTransform.Y = point.Y - _radius;

                //X->r / width, _pointBegin.X->1100 - 1900
                var partition = 800;
                Steering = (ushort)(1100 + partition * (point.X / _relativeElement.ActualWidth)); //左右
                Advance = (ushort)(1100 + partition * (point.Y / _relativeElement.ActualHeight)); //前后

                _pointBegin = point;
                _eventArgs.Steering = Steering;
                _eventArgs.Advance = Advance;
                PositionMoved?.Invoke(this, _eventArgs);
            }
        }

        /// <summary>
        /// 小圆鼠标放开事件
        /// </summary>
        private void Ellipse_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Releasing always recentres the control and restores 1500/1500, wherever the pointer
            // was.
            HandlerTranslateTransform.X = 0;
            HandlerTranslateTransform.Y = 0;
            Steering = 1500;
            Advance = 1500;

            var fromSender = sender as UIElement;
            fromSender?.ReleaseMouseCapture();
            _isPressed = false;

            // The routed event is cleared here and set again on the next press.
            _eventArgs.RoutedEvent = null;
            _mouseDownElement = null;
            _eventArgs.Steering = Steering;
            _eventArgs.Advance = Advance;
            PositionMoved?.Invoke(this, _eventArgs);

            _downOrUpEventArgs.IsMouseOrTouchDown = false;
            MouseOrTouchDownOrUp?.Invoke(this, _downOrUpEventArgs);
        }
        #endregion

        #region  自身控件-TouchDown
        /// <summary>
        ///TouchDown
        /// </summary>
        private void Ellipse_TouchDown(object sender, TouchEventArgs e)
        {
            // Touch follows the same path as the mouse, but uses the touch point of the pressing
            // device.
            _pointBegin = e.GetTouchPoint(_relativeElement).Position;

            //修正坐标
            var pointZero = new Point(_radius, _radius);
            FixIfOverCircleRange(ref _pointBegin, pointZero, _radius);

            HandlerTranslateTransform.X = _pointBegin.X - _radius;
            HandlerTranslateTransform.Y = _pointBegin.Y - _radius;

            //X->r / width, _pointBegin.X->1100 - 1900
            var partition = 800;
            Steering = (ushort)(1100 + partition * (_pointBegin.X / _relativeElement.ActualWidth)); //左右
            Advance = (ushort)(1100 + partition * (_pointBegin.Y / _relativeElement.ActualHeight)); //前后
            _isPressed = true;

            var fromSender = sender as UIElement;
            // Only this touch device is captured; the matching release happens in Ellipse_TouchUp
            // or through ReleaseAllTouchCaptures.
            fromSender?.CaptureTouch(e.TouchDevice);

            _eventArgs.RoutedEvent = e.RoutedEvent;
            _touchDownElement = fromSender;
            _downOrUpEventArgs.IsMouseOrTouchDown = true;
            MouseOrTouchDownOrUp?.Invoke(this, _downOrUpEventArgs);
        }

        /// <summary>
        /// TouchMove
        /// </summary>
        private void Ellipse_TouchMove(object sender, TouchEventArgs e)
        {
            // Unlike the mouse move handler, this one checks no button state; _isPressed alone
            // decides whether the move is handled.
            if (_isPressed)
            {
                var point = e.GetTouchPoint(_relativeElement).Position;

                //修正坐标
                var pointZero = new Point(_radius, _radius);
                FixIfOverCircleRange(ref point, pointZero, _radius);

                HandlerTranslateTransform.X = point.X - _radius;
                HandlerTranslateTransform.Y = point.Y - _radius;

                //X->r / width, _pointBegin.X->1100 - 1900
                var partition = 800;
                Steering = (ushort)(1100 + partition * (point.X / _relativeElement.ActualWidth)); //左右
                Advance = (ushort)(1100 + partition * (point.Y / _relativeElement.ActualHeight)); //前后

                _pointBegin = point;
                _eventArgs.Steering = Steering;
                _eventArgs.Advance = Advance;
                PositionMoved?.Invoke(this, _eventArgs);
            }
        }

        /// <summary>
        /// TouchUp
        /// </summary>
        private void Ellipse_TouchUp(object sender, TouchEventArgs e)
        {
            // This mirrors the mouse release: the handle is recentred, the capture for this touch
            // device is released, and both events are raised.
            HandlerTranslateTransform.X = 0;
            HandlerTranslateTransform.Y = 0;
            Steering = 1500;
            Advance = 1500;

            var fromSender = sender as UIElement;
            fromSender?.ReleaseTouchCapture(e.TouchDevice);
            _isPressed = false;

            _eventArgs.RoutedEvent = null;
            _touchDownElement = null;
            _eventArgs.Steering = Steering;
            _eventArgs.Advance = Advance;
            PositionMoved?.Invoke(this, _eventArgs);

            _downOrUpEventArgs.IsMouseOrTouchDown = false;
            MouseOrTouchDownOrUp?.Invoke(this, _downOrUpEventArgs);
        }
        #endregion
        #endregion
    }
    #endregion
}
