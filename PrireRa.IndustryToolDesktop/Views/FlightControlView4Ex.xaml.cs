/*
 * Builds the flight-control screen as a set of borderless floating windows, each placed over a
 * placeholder panel of this control. On the first Loaded, each panel's offset and size are copied
 * into an OperationRelative. RefreshWins then uses that record to place the window and, for three
 * of them, a small switch window holding a toggle that stretches or collapses it. The windows are
 * made once: Unloaded hides everything in _winCollection, and later Loaded passes show the same
 * instances again. Loaded also starts a keyboard hook whose Shift handlers select or clear the
 * easy multi-point action of the selected copter.
 */
using PrireRa.IndustryToolDesktop.Converters;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Managers;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.ViewModel;
using PrireRa.IndustryToolDesktop.Views.FlightControlViews;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// FlightControlView4Ex.xaml 的交互逻辑
    /// </summary>
    public partial class FlightControlView4Ex : UserControl
    {
        /// <summary>
        /// View model resolved from the SimpleIoc container; it is the DataContext of most floating
        /// windows and the binding source for the count badge and the camera-button window's
        /// DataContext.
        /// </summary>
        private readonly FlightControlViewModel2 _viewModel;
        /// <summary>
        /// Every floating window and switch window shown so far, kept so Unloaded can hide them and
        /// a later Loaded can show them again; while the list is empty, Loaded treats the pass as
        /// the first one.
        /// </summary>
        private readonly List<Window> _winCollection;


        /// <summary>
        /// Brushes looked up once by resource key in the constructor; a missing key leaves the
        /// field null through the as cast, and a window given that field as Background then has no
        /// brush.
        /// </summary>
        private readonly Brush _operationBg;
        private readonly Brush _bgBrush;
        private readonly Brush _bgBrush2;
        private readonly Brush _winBorderBrush;
        /// <summary>
        /// Created once, started against the host window's handle on each Loaded pass and stopped
        /// on Unloaded; its Down and Up events drive the Shift shortcut.
        /// </summary>
        private readonly KeyboardHook _keyboardHook;
        /// <summary>
        /// Camera-button window, created with no DataContext and given one through a binding during
        /// the first load.
        /// </summary>
        Window _cameraButtonsWin;

        /// <summary>
        /// Video address window; it is positioned at first load but is neither shown nor stored in
        /// _winCollection until a ShowVideoAddressViewMsg with IsOpen arrives.
        /// </summary>
        Window _videoAddressWin;


        /// <summary>
        /// The list and hook exist before anything else runs. The floating windows themselves wait
        /// for Loaded, because InitPosition needs the control inside a window's visual tree and
        /// laid out.
        /// </summary>
        public FlightControlView4Ex()
        {
            _winCollection = new List<Window>();
            _keyboardHook = new KeyboardHook();
            this.InitializeComponent();
            _viewModel = SimpleIoc.Default.GetInstance<FlightControlViewModel2>();

            // Looked up after InitializeComponent, so keys declared in this control's own XAML
            // resources are found as well as application-level ones.
            _operationBg = this.TryFindResource("BgBrush1") as Brush;
            _bgBrush = this.TryFindResource("Bg_Opacity60") as Brush;
            _bgBrush2 = this.TryFindResource("BgBrush2") as Brush;
            _winBorderBrush = this.TryFindResource("BgBrush3") as Brush;
            // Loaded and Unloaded can each fire more than once over the control's life; the two
            // handlers pair up the hook, the messenger registration and window visibility for each
            // cycle.
            this.Loaded += FlightControlView_Loaded;
            this.Unloaded += FlightControlView_Unloaded;
        }
        /// <summary>
        /// Records where srcPanel sits inside parentWin and how big it is, so RefreshWins can later
        /// lay targetWin over it. The location is the panel's top-left offset from the window's
        /// root, as given by TransformToAncestor, and it is captured only at first load, not
        /// recomputed when the panel moves. The size uses the panel's explicit Width/Height and
        /// falls back to ActualWidth/ActualHeight when that dimension is Auto (NaN). For example,
        /// an Auto-width panel laid out at 320 gives StretchSize.Width 320.
        /// </summary>
        private void InitPosition(FrameworkElement srcPanel, Window parentWin, Window targetWin, OperationRelative relative)
        {
            Point point = srcPanel.TransformToAncestor(parentWin).Transform(new Point(0, 0));
            relative.TargetWin = targetWin;
            relative.StretchLocation = new Point(point.X, point.Y);
            relative.StretchSize = new Size(
                double.IsNaN(srcPanel.Width) ? srcPanel.ActualWidth : srcPanel.Width,
                double.IsNaN(srcPanel.Height) ? srcPanel.ActualHeight : srcPanel.Height
                );
        }

        /// <summary>
        /// Applies a relative's state to its target window and, if it has one, its switch window,
        /// then broadcasts OperationRelativeChangedMvvmMsg. Stretched means the target covers the
        /// recorded location and size. Collapsed means it shrinks to a 2-unit strip along one edge,
        /// with the switch window just outside it. Only this relative's windows move; windows that
        /// name it as ParentRelative keep their placement until their own relative is refreshed.
        /// </summary>
        private void RefreshWins(OperationRelative relative)
        {
            switch (relative.Aligment)
            {
                case SwitchWinAligment.Right:
                    if (relative.IsStretch)
                    {
                        // A collapsed parent pushes this window right by the parent's full
                        // stretched width. Example: StretchLocation.X 400 with a collapsed parent
                        // 300 wide gives Left 700, while a null or stretched parent keeps 400.
                        if (relative.ParentRelative != null && !relative.ParentRelative.IsStretch)
                        {
                            relative.TargetWin.Left = relative.StretchLocation.X + relative.ParentRelative.StretchSize.Width;
                        }
                        else
                        {
                            relative.TargetWin.Left = relative.StretchLocation.X;
                        }

                        relative.TargetWin.Top = relative.StretchLocation.Y;
                        relative.TargetWin.Width = relative.StretchSize.Width;
                        relative.TargetWin.Height = relative.StretchSize.Height;

                        if (relative.SwitchWin != null)
                        {
                            // The switch sits on the target's right edge, pulled back by
                            // OffsetForSwitchWin, and is vertically centred. Example: Left 10,
                            // Width 300, offset 0, Top 50, Height 600 and a switcher 40 tall give
                            // switch Left 310, Top 330.
                            relative.SwitchWin.Left = relative.TargetWin.Left + relative.TargetWin.Width - relative.OffsetForSwitchWin;
                            relative.SwitchWin.Top = relative.TargetWin.Top + relative.TargetWin.Height / 2 - relative.Switcher.Height / 2;
                        }

                    }
                    else
                    {
                        relative.TargetWin.Left = relative.StretchLocation.X;
                        relative.TargetWin.Top = relative.StretchLocation.Y;
                        // When collapsed, the width is only lowered to 2, never raised, and the
                        // height stays the stretched height, so the window becomes a thin strip at
                        // the left of the area with the switch just to its right.
                        if (relative.TargetWin.Width > 2)
                        {
                            relative.TargetWin.Width = 2;
                        }
                        relative.TargetWin.Height = relative.StretchSize.Height;
                        if (relative.SwitchWin != null)
                        {
                            relative.SwitchWin.Left = relative.TargetWin.Left + relative.TargetWin.Width;
                            relative.SwitchWin.Top = relative.TargetWin.Top + relative.TargetWin.Height / 2 - relative.Switcher.Height / 2;
                        }
                    }
                    break;
                case SwitchWinAligment.Left:
                    if (relative.IsStretch)
                    {
                        relative.TargetWin.Top = relative.StretchLocation.Y;
                        if (relative.ParentRelative != null && !relative.ParentRelative.IsStretch)
                        {
                            // Mirror of the Right case: a collapsed parent shifts this window left
                            // by the parent's stretched width, e.g. X 400 with a parent 300 wide
                            // gives Left 100.
                            relative.TargetWin.Left = relative.StretchLocation.X - relative.ParentRelative.StretchSize.Width;
                        }
                        else
                        {
                            relative.TargetWin.Left = relative.StretchLocation.X;
                        }
                        relative.TargetWin.Width = relative.StretchSize.Width;
                        relative.TargetWin.Height = relative.StretchSize.Height;

                        if (relative.SwitchWin != null)
                        {
                            // The switch goes to the left of the target, overlapping it by
                            // OffsetForSwitchWin, e.g. target Left 100, a switcher 30 wide and
                            // offset 0 give switch Left 70.
                            relative.SwitchWin.Left = relative.TargetWin.Left - relative.Switcher.Width + relative.OffsetForSwitchWin;
                            relative.SwitchWin.Top = relative.TargetWin.Top + relative.TargetWin.Height / 2 - relative.Switcher.Height / 2;
                        }
                    }
                    else
                    {
                        relative.TargetWin.Top = relative.StretchLocation.Y;
                        // A collapsed Left window anchors its strip at the right end of the
                        // recorded area (X plus width), with the switch just to its left. Example:
                        // X 1500 and width 400 give Left 1900, and the switch sits at 1900 minus
                        // the switcher width.
                        relative.TargetWin.Left = relative.StretchLocation.X + relative.StretchSize.Width;
                        // A Window's Width is NaN until it is set, so NaN is handled like a
                        // too-wide value and forced to 2.
                        if (double.IsNaN(relative.TargetWin.Width) || relative.TargetWin.Width > 2)
                        {
                            relative.TargetWin.Width = 2;
                        }
                        relative.TargetWin.Height = relative.StretchSize.Height;
                        if (relative.SwitchWin != null)
                        {
                            relative.SwitchWin.Left = relative.TargetWin.Left - relative.Switcher.Width;
                            relative.SwitchWin.Top = relative.TargetWin.Top + relative.TargetWin.Height / 2 - relative.Switcher.Height / 2;
                        }
                    }
                    break;
                case SwitchWinAligment.Bottom:
                    if (relative.IsStretch)
                    {
                        relative.TargetWin.Top = relative.StretchLocation.Y;
                        relative.TargetWin.Left = relative.StretchLocation.X;
                        relative.TargetWin.Width = relative.StretchSize.Width;
                        relative.TargetWin.Height = relative.StretchSize.Height;

                        if (relative.SwitchWin != null)
                        {
                            // Bottom-aligned and stretched: the switch is centred horizontally and
                            // overlaps the bottom edge by OffsetForSwitchWin.
                            relative.SwitchWin.Left = relative.TargetWin.Left + relative.TargetWin.Width/2 - relative.Switcher.Width / 2;
                            relative.SwitchWin.Top = relative.TargetWin.Top + relative.TargetWin.Height- relative.OffsetForSwitchWin;
                        }
                    }
                    else
                    {
                        relative.TargetWin.Top = relative.StretchLocation.Y;
                        relative.TargetWin.Left = relative.StretchLocation.X;
                        // A collapsed Bottom window keeps the full stretched width but drops to a
                        // 2-unit tall strip at the top of the area, with the switch centred
                        // beneath it; e.g. Top 600 gives switch Top 602.
                        relative.TargetWin.Width = relative.StretchSize.Width;
                        if (double.IsNaN(relative.TargetWin.Height) || relative.TargetWin.Height > 2)
                        {
                            relative.TargetWin.Height = 2;
                        }
                        if (relative.SwitchWin != null)
                        {
                            relative.SwitchWin.Left = relative.TargetWin.Left + relative.TargetWin.Width / 2 - relative.Switcher.Width / 2;
                            relative.SwitchWin.Top = relative.TargetWin.Top + relative.TargetWin.Height;
                        }
                    }
                    break;
                default:
                    break;
            }
            // Sent on every call, including an alignment that matched no case above and moved
            // nothing.
            Messenger.Default.Send(new OperationRelativeChangedMvvmMsg { Relative = relative });
        }

        /// <summary>
        /// Wraps the toggle in its own window and links the pieces both ways. The toggle's Tag
        /// holds the relative, which the click handlers read back, and the relative holds the
        /// target, switch window and toggle. SizeToContent lets the switch window take the toggle's
        /// size, and RefreshWins places it using Switcher.Width/Height. The refresh moves both
        /// windows before the caller shows the switch.
        /// </summary>
        private Window CreateSwitchWindow(Window winParent, ToggleButton switcher, OperationRelative relative)
        {
            Window winSwitch = CreateWin(switcher, _viewModel);
            winSwitch.SizeToContent = SizeToContent.WidthAndHeight;
            switcher.Tag = relative;
            relative.TargetWin = winParent;
            relative.SwitchWin = winSwitch;
            relative.Switcher = switcher;
            RefreshWins(relative);
            return winSwitch;
        }
        /// <summary>
        /// Builds a borderless, non-resizable window owned by the application's main window, so it
        /// stays in front of that window and is not listed on the taskbar. BorderThickness 0 is why
        /// every OffsetForSwitchWin read from a freshly created window is 0. Callers override
        /// Background and set AllowsTransparency before Show where they need a see-through window.
        /// </summary>
        private Window CreateWin(FrameworkElement view, object dataContext)
        {
            var win = new Window()
            {
                //可以使用ToolWindow, 但是ToolWindow有Close动作， 所以采用通用方式
                Content = view,
                ShowInTaskbar = false,
                WindowStyle = WindowStyle.None,
                ResizeMode = ResizeMode.NoResize,
                Owner = Application.Current.MainWindow,
                DataContext = dataContext,

                Background = _bgBrush,
                MinWidth = 0,
                MinHeight = 0,
                UseLayoutRounding = true,
                BorderThickness = new Thickness(0)
            };
            return win;
        }

        private void FlightControlView_Loaded(object sender, RoutedEventArgs e)
        {
            // The setup is queued on the dispatcher rather than run inside the Loaded call, so it
            // executes after this handler returns. The same queued action covers first and later
            // loads, and on every pass it re-registers the messenger and keyboard hook that
            // Unloaded removes.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => {
                //只初始化一次所有win
                bool isInited = _winCollection.Count == 0;
                if (isInited)
                {
                    // Host window used as the ancestor for every InitPosition call;
                    // TransformToAncestor throws if a placeholder panel is not in its visual tree.
                    Window win = Window.GetWindow(this);



                    #region winA
                    // Declared outside the block so the copter-type, picture-in-picture and small
                    // loading windows can use it as their ParentRelative.
                    OperationRelative relativeA;
                    {
                        // Three rows: the copter list (star, at least 100), a 20-unit splitter
                        // row, and the trail view, whose row keeps the default star height with a
                        // floor of 200. The splitter moves the boundary between the two star rows.
                        Grid grid = new Grid();
                        grid.RowDefinitions.Add(new RowDefinition()
                        {
                            MinHeight = 100,
                            Height = new GridLength(1, GridUnitType.Star),
                        });
                        grid.RowDefinitions.Add(new RowDefinition()
                        {
                            Height = new GridLength(20),
                        });
                        grid.RowDefinitions.Add(new RowDefinition()
                        {
                            MinHeight = 200,

                        });
                        Window winA = CreateWin(grid, _viewModel);
                        winA.BorderBrush = _winBorderBrush;

                        {
                            //child A1
                            var winA1 = new CopterListView4();
                            Grid.SetRow(winA1, 0);
                            grid.Children.Add(winA1);
                        }

                        {
                            //child A2
                            GridSplitter splitter = new GridSplitter()
                            {
                                ResizeDirection = GridResizeDirection.Rows,
                                HorizontalAlignment = HorizontalAlignment.Stretch,
                                Style = Application.Current.TryFindResource("GridSplitterStyle1") as Style
                            };
                            Grid.SetRow(splitter, 1);
                            grid.Children.Add(splitter);
                        }

                        {
                            //child A3
                            var winA1 = new FlightTrailView4();
                            Grid.SetRow(winA1, 2);
                            grid.Children.Add(winA1);
                        }

                        {
                            //设置坐标
                            relativeA = new OperationRelative()
                            {
                                IsStretch = true,
                                Aligment = SwitchWinAligment.Right,
                                OffsetForSwitchWin = winA.BorderThickness.Right
                            };
                            // Starts stretched and right-aligned; OffsetForSwitchWin is 0 because
                            // CreateWin set BorderThickness 0 and only the border brush was
                            // changed. The Tag lets the Loaded and SizeChanged handlers recover
                            // the relative from the sender.
                            winA.Tag = relativeA;
                            InitPosition(GridOfCopterListAndTrail, win, winA, relativeA);
                            RefreshWins(relativeA);

                            DropShadowHelper.DropShadowToWindow(winA, new DropShadowHelper.Margins()
                            {
                                Left = 1
                            });

                            // The switch is built once winA has loaded. The toggle comes from
                            // resources and its IsChecked is matched to IsStretch, so its checked
                            // state and the relative flip together on each click. It is wrapped in
                            // a switch window that is added to the list so it hides and shows with
                            // the rest.
                            winA.Loaded += (ss, ee) => {
                                Window targetWin = ss as Window;
                                var targetRelative = targetWin.Tag as OperationRelative;
                                var toggleButton = this.TryFindResource("WinStretchSwitch4") as ToggleButton;
                                toggleButton.IsChecked = targetRelative.IsStretch;
                                toggleButton.Click += TglStretch_Click;
                                Window winSwitch = CreateSwitchWindow(targetWin, toggleButton, targetRelative);
                                winSwitch.Show();
                                _winCollection.Add(winSwitch);
                                TextBoxGotFocusRegisterHelper.RegitsterTextBoxGotFocuseEvent(ss as Window);
                            };
                            // Re-places winA and its switch whenever winA's size changes.
                            winA.SizeChanged += Win_SizeChanged;

                            // Show comes after the Loaded handler is attached so that handler runs
                            // on this first show; UpdateLayout then forces a layout pass before
                            // the next windows are built.
                            winA.Show();
                            winA.UpdateLayout();

                            _winCollection.Add(winA);
                        }
                    }
                    #endregion

                    #region WappointProgress
                    Window wapptProgress;
                    {
                        // Stretched overlay with no toggle, so RefreshWins places it without a
                        // switch window.
                        wapptProgress = CreateWin(new WaypointProgress(), _viewModel);
                        OperationRelative relative;
                        relative = new OperationRelative()
                        {
                            IsStretch = true,
                        };
                        wapptProgress.Tag = relative;
                        InitPosition(GridOfWappointProgress, win, wapptProgress, relative);
                        RefreshWins(relative);
                        // A transparent background needs AllowsTransparency, which WPF accepts
                        // only with WindowStyle None (set in CreateWin) and only before the window
                        // is first shown.
                        wapptProgress.Background = Brushes.Transparent;
                        wapptProgress.AllowsTransparency = true;
                        wapptProgress.Loaded += (ss, ee) =>
                        {
                            TextBoxGotFocusRegisterHelper.RegitsterTextBoxGotFocuseEvent(ss as Window);
                        };
                        wapptProgress.Show();
                        _winCollection.Add(wapptProgress);
                    }
                    #endregion

                    #region 参数、电量等
                    {
                        // Same pattern as the waypoint window, but with the semi-opaque background
                        // brush instead of a transparent one.
                        Window wapptProgress1 = CreateWin(new ParamsTipView4(), _viewModel);
                        OperationRelative relative;
                        relative = new OperationRelative()
                        {
                            IsStretch = true,
                        };
                        wapptProgress1.Tag = relative;
                        InitPosition(GridOfParamsTipView, win, wapptProgress1, relative);
                        RefreshWins(relative);
                        wapptProgress1.Background = _bgBrush;
                        wapptProgress1.AllowsTransparency = true;
                        wapptProgress1.Loaded += (ss, ee) =>
                        {
                            TextBoxGotFocusRegisterHelper.RegitsterTextBoxGotFocuseEvent(ss as Window);
                        };
                        wapptProgress1.Show();
                        _winCollection.Add(wapptProgress1);
                    }


                    #endregion

                    #region 视频地址输入框
                    {//视频地址输入框,用win=null会报错 
                        // Built and positioned now but not shown or added to _winCollection here;
                        // OnVideoAddressShow shows it and starts tracking it on request.
                        _videoAddressWin = CreateWin(new VideoAddressView(), _viewModel);
                        OperationRelative relative;
                        relative = new OperationRelative()
                        {
                            IsStretch = true,
                        };
                        _videoAddressWin.Tag = relative;
                        InitPosition(GridOfImageUrl, win, _videoAddressWin, relative);
                        RefreshWins(relative);
                        _videoAddressWin.Background = _bgBrush;
                        _videoAddressWin.AllowsTransparency = true;
                        _videoAddressWin.Loaded += (ss, ee) =>
                        {
                            TextBoxGotFocusRegisterHelper.RegitsterTextBoxGotFocuseEvent(ss as Window);
                        };
                    }
                    #endregion


                    #region 飞行器类型
                    Window winC;
                    {
                        // Left-aligned child of relativeA. Its placement depends on winA's state
                        // only when its own relative is refreshed, which here happens once at
                        // creation while relativeA is still stretched, so Left is simply the
                        // panel's X.
                        winC = CreateWin(new CopterTypeView4Ex(), _viewModel);
                        winC.Background = _bgBrush2;
                        OperationRelative relative;
                        relative = new OperationRelative()
                        {
                            IsStretch = true,
                            Aligment = SwitchWinAligment.Left
                        };
                        relative.ParentRelative = relativeA;
                        winC.Tag = relative;
                        InitPosition(GridOfCopterType, win, winC, relative);
                        RefreshWins(relative);
                        // The shadow helper gets null margins here, whereas winA and winE pass a
                        // 1-unit margin on one side.
                        DropShadowHelper.DropShadowToWindow(winC, null);
                        winC.Loaded += (ss, ee) =>
                        {
                            TextBoxGotFocusRegisterHelper.RegitsterTextBoxGotFocuseEvent(ss as Window);
                        };
                        winC.Show();
                        _winCollection.Add(winC);
                    }
                    #endregion

                    #region 画中画
                    {

                        // Another left-aligned child of relativeA, built like the copter-type
                        // window.
                        var picInPicWin = CreateWin(new PictureInPictureView4Ex(), _viewModel);
                        picInPicWin.Background = _bgBrush2;
                        OperationRelative relative;
                        relative = new OperationRelative()
                        {
                            IsStretch = true,
                            Aligment = SwitchWinAligment.Left
                        };
                        relative.ParentRelative = relativeA;
                        picInPicWin.Tag = relative;
                        InitPosition(GridOfPicInPic, win, picInPicWin, relative);
                        RefreshWins(relative);

                        DropShadowHelper.DropShadowToWindow(picInPicWin, null);
                        picInPicWin.Loaded += (ss, ee) =>
                        {
                            TextBoxGotFocusRegisterHelper.RegitsterTextBoxGotFocuseEvent(ss as Window);
                        };
                        picInPicWin.Show();
                        _winCollection.Add(picInPicWin);
                    }
                    #endregion

                    #region 启动图传加载动画
                    {

                        Window winImageTransLoading = CreateWin(new ImageTransSmallLoadingView(), _viewModel);
                        OperationRelative relative;
                        relative = new OperationRelative()
                        {
                            IsStretch = true,
                            Aligment = SwitchWinAligment.Left
                        };
                        // The window is not hit-test visible, so its content takes no mouse input.
                        // Topmost keeps the animation above non-topmost windows, including the
                        // other floating ones.
                        winImageTransLoading.IsHitTestVisible = false;
                        relative.ParentRelative = relativeA;
                        winImageTransLoading.Tag = relative;
                        InitPosition(GridOfImageTransViewUpView, win, winImageTransLoading, relative);
                        RefreshWins(relative);
                        winImageTransLoading.Background = Brushes.Transparent;
                        winImageTransLoading.AllowsTransparency = true;
                        winImageTransLoading.Loaded += (ss, ee) =>
                        {
                            TextBoxGotFocusRegisterHelper.RegitsterTextBoxGotFocuseEvent(ss as Window);
                        };
                        winImageTransLoading.Topmost = true;
                        winImageTransLoading.Show();
                        _winCollection.Add(winImageTransLoading);
                    }
                    #endregion
                    #region 飞行落地、左右翻滚按钮
                    {
                        // Operation buttons overlay; AllowsTransparency is on, but it uses the
                        // operation background brush rather than a transparent one.
                        var withDraw = CreateWin(new OperationView4Ex(), _viewModel);
                        OperationRelative relative;
                        relative = new OperationRelative()
                        {
                            IsStretch = true,
                        };
                        withDraw.Tag = relative;
                        InitPosition(GridOfBasicControl, win, withDraw, relative);
                        RefreshWins(relative);
                        withDraw.AllowsTransparency = true;
                        withDraw.Background = _operationBg;
                        withDraw.Loaded += (ss, ee) =>
                        {
                            TextBoxGotFocusRegisterHelper.RegitsterTextBoxGotFocuseEvent(ss as Window);
                        };
                        withDraw.Show();
                        _winCollection.Add(withDraw);
                    }
                    #endregion

                    #region 实时信息列表
                    {
                        // Starts collapsed and bottom-aligned, so the first refresh turns its NaN
                        // height into 2 and it appears as a thin strip at the top of
                        // GridOfRealInfo until toggled. The window is also marked non-focusable.
                        Window realtimeInfo = CreateWin(new RealtimeInfoView4(), _viewModel);
                        OperationRelative relative;
                        relative = new OperationRelative()
                        {
                            IsStretch = false,
                            Aligment = SwitchWinAligment.Bottom,
                            OffsetForSwitchWin = realtimeInfo.BorderThickness.Bottom
                        };
                        realtimeInfo.Tag = relative;

                        realtimeInfo.Focusable = false;

                        InitPosition(GridOfRealInfo, win, realtimeInfo, relative);
                        RefreshWins(relative);
                        // Same switch creation as winA, with a different toggle resource, followed
                        // by a count badge laid over the toggle.
                        realtimeInfo.Loaded += (ss, ee) => { 
                            Window targetWin = ss as Window;
                            var targetRelative = targetWin.Tag as OperationRelative;
                            ToggleButton toggleButton = this.TryFindResource("WinStretchSwitch2") as ToggleButton;
                            toggleButton.IsChecked = targetRelative.IsStretch;
                            toggleButton.Click += TglStretch_Click;
                            Window winSwitch = CreateSwitchWindow(targetWin, toggleButton, targetRelative);

                            //开关按钮上叠加数量角标
                            FrameworkElement switchContent = winSwitch.Content as FrameworkElement;
                            winSwitch.Content = null;
                            Grid switchGrid = new Grid();
                            switchGrid.Children.Add(switchContent);
                            string ownerPath = "OwnerPath";
                            string itemsPath = "ItemsPath";
                            // Both badge bindings below use this composed path against the view
                            // model.
                            string countPath = ownerPath + "PathSeparator" + itemsPath + "CountSuffix";
                            Thickness badgeMargin = new Thickness(0, 0, 8, 0);
                            // The badge and its number both ignore hit testing, so clicks reach
                            // the toggle underneath; both sit 8 units in from the right edge.
                            Ellipse badge = new Ellipse()
                            {
                                Width = 14,
                                Height = 14,
                                Margin = badgeMargin,
                                IsHitTestVisible = false,
                                HorizontalAlignment = HorizontalAlignment.Right,
                                Fill = new SolidColorBrush(Color.FromRgb(248, 98, 112))
                            };
                            // Visibility comes from the count through CountToVisibilityConverter;
                            // if the path cannot be resolved, FallbackValue keeps the badge
                            // Hidden.
                            Binding visibilityBinding = new Binding(countPath)
                            {
                                Source = _viewModel,
                                Converter = new CountToVisibilityConverter(),
                                FallbackValue = Visibility.Hidden
                            };
                            badge.SetBinding(UIElement.VisibilityProperty, visibilityBinding);
                            switchGrid.Children.Add(badge);
                            TextBlock badgeText = new TextBlock()
                            {
                                Width = 14,
                                Margin = badgeMargin,
                                IsHitTestVisible = false,
                                Foreground = Brushes.White,
                                TextAlignment = TextAlignment.Center,
                                VerticalAlignment = VerticalAlignment.Center,
                                HorizontalAlignment = HorizontalAlignment.Right
                            };
                            // The text shows the same count directly and has no fallback, so an
                            // unresolved path leaves it at the property's default empty text.
                            Binding textBinding = new Binding(countPath)
                            {
                                Source = _viewModel
                            };
                            badgeText.SetBinding(TextBlock.TextProperty, textBinding);
                            switchGrid.Children.Add(badgeText);
                            // The switch window is shown only after its content is replaced, so it
                            // first appears with the badge already in place.
                            winSwitch.Content = switchGrid;

                            winSwitch.Show();
                            _winCollection.Add(winSwitch);
                            TextBoxGotFocusRegisterHelper.RegitsterTextBoxGotFocuseEvent(ss as Window);
                        };
                        realtimeInfo.SizeChanged += Win_SizeChanged;

                        realtimeInfo.Background = _bgBrush2;
                        realtimeInfo.AllowsTransparency = true;
                        realtimeInfo.Show();
                        _winCollection.Add(realtimeInfo);
                    }
                    #endregion
                    #region 显示信号强度的容器
                    {
                        // Two tip views stacked in one grid share a single transparent window that
                        // ignores hit testing.
                        Grid signalShowContainer = new Grid();
                        Window winSignal = CreateWin(signalShowContainer, _viewModel);
                        OperationRelative relative;
                        relative = new OperationRelative()
                        {
                            IsStretch = true,
                        };
                        winSignal.Tag = relative;
                        InitPosition(GridOfSatCountNLockState, win, winSignal, relative);
                        RefreshWins(relative);
                        signalShowContainer.Children.Add(new SearchSatelliteTipView());
                        signalShowContainer.Children.Add(new WarningTipView4());
                        winSignal.Background = Brushes.Transparent;
                        winSignal.AllowsTransparency = true;
                        winSignal.IsHitTestVisible = false;
                        winSignal.Loaded += (ss, ee) =>
                        {
                            TextBoxGotFocusRegisterHelper.RegitsterTextBoxGotFocuseEvent(ss as Window);
                        };
                        winSignal.Show();
                        _winCollection.Add(winSignal);
                    }
                    #endregion

                    #region aim
                    {
                        // Transparent stretched overlay over GridOfAim, handled like the other
                        // overlays.
                        Window winAim = CreateWin(new AimView(), _viewModel);
                        OperationRelative relative;
                        relative = new OperationRelative()
                        {
                            IsStretch = true,
                        };
                        winAim.Tag = relative;
                        InitPosition(GridOfAim, win, winAim, relative);
                        RefreshWins(relative);
                        winAim.Background = Brushes.Transparent;
                        winAim.AllowsTransparency = true;
                        winAim.Loaded += (ss, ee) =>
                        {
                            TextBoxGotFocusRegisterHelper.RegitsterTextBoxGotFocuseEvent(ss as Window);
                        };
                        winAim.Show();
                        _winCollection.Add(winAim);
                    }
                    #endregion
                    #region 启动图传加载动画
                    {

                            // A second loading-animation window over its own panel; unlike the
                            // smaller one, it stays hit-testable and is not Topmost.
                            Window winImageTransLoading = CreateWin(new ImageTransLoadingView(), _viewModel);
                            OperationRelative relative;
                            relative = new OperationRelative()
                            {
                                IsStretch = true,
                            };
                            winImageTransLoading.Tag = relative;
                            InitPosition(GridOfImageTransLoadingView, win, winImageTransLoading, relative);
                            RefreshWins(relative);
                            winImageTransLoading.Background = Brushes.Transparent;
                            winImageTransLoading.AllowsTransparency = true;
                            winImageTransLoading.Loaded += (ss, ee) =>
                            {
                                TextBoxGotFocusRegisterHelper.RegitsterTextBoxGotFocuseEvent(ss as Window);
                            };
                            winImageTransLoading.Show();
                            _winCollection.Add(winImageTransLoading);

                    }
                    #endregion

                    #region 相机快捷按钮
                    {
                        // Created with a null DataContext. The binding below makes the window's
                        // DataContext follow the view model's DataContext property rather than the
                        // view model itself.
                        _cameraButtonsWin = CreateWin(new CameraButtonsView4(), null);
                        OperationRelative relative;
                        relative = new OperationRelative()
                        {
                            IsStretch = true,
                        };
                        _cameraButtonsWin.Tag = relative;
                        InitPosition(GridOfCameraButtons, win, _cameraButtonsWin, relative);
                        RefreshWins(relative);
                        _cameraButtonsWin.Background = Brushes.Transparent;
                        _cameraButtonsWin.AllowsTransparency = true;

                        Binding dataContextBinding = new Binding("DataContext")
                        {
                            Source = _viewModel
                        };
                        _cameraButtonsWin.SetBinding(FrameworkElement.DataContextProperty, dataContextBinding);
                        _cameraButtonsWin.Loaded += (ss, ee) =>
                        {
                            TextBoxGotFocusRegisterHelper.RegitsterTextBoxGotFocuseEvent(ss as Window);
                        };
                        _cameraButtonsWin.Show();
                        _winCollection.Add(_cameraButtonsWin);

                    }
                    #endregion
                    #region 电池、载荷选择
                    // Declared outside the block so the PTZ slider window can use it as its
                    // ParentRelative.
                    OperationRelative relativeE;
                    {
                        Window winE = CreateWin(new ParamSettingAndLoadDeviceCombineView(), _viewModel);
                        winE.BorderBrush = _winBorderBrush;
                        OperationRelative relative;
                        relative = new OperationRelative()
                        {
                            IsStretch = false,
                            Aligment = SwitchWinAligment.Left,
                            OffsetForSwitchWin = winE.BorderThickness.Left
                        };
                        // Starts collapsed and left-aligned, so the first refresh leaves a 2-unit
                        // strip at the right end of GridOfSettingCopterAndLoad with its switch to
                        // the left; the offset is 0 because CreateWin set BorderThickness 0.
                        winE.Tag = relative;
                        InitPosition(GridOfSettingCopterAndLoad, win, winE, relative);
                        RefreshWins(relative);

                        DropShadowHelper.DropShadowToWindow(winE, new DropShadowHelper.Margins()
                        {
                            Right = 1
                        });

                        winE.Loaded += (ss, ee) => {
                            Window targetWin = ss as Window;
                            var targetRelative = targetWin.Tag as OperationRelative;
                            ToggleButton toggleButton = this.TryFindResource("WinStretchSwitch") as ToggleButton;
                            toggleButton.IsChecked = targetRelative.IsStretch;
                            toggleButton.Click += TglStretch_Click;
                            // Added after TglStretch_Click, so it runs second on the same click
                            // and sees the already toggled IsStretch.
                            toggleButton.Click += TglStretch_ClickExForEasyMultiPointTip;
                            Window winSwitch = CreateSwitchWindow(targetWin, toggleButton, targetRelative);
                            winSwitch.Show();
                            _winCollection.Add(winSwitch);
                            TextBoxGotFocusRegisterHelper.RegitsterTextBoxGotFocuseEvent(ss as Window);
                        };
                        winE.SizeChanged += Win_SizeChanged;

                        winE.Show();
                        _winCollection.Add(winE);
                        relativeE = relative;
                    }
                    #endregion

                    #region    摄像机云镜回中的按钮
                    {
                        Window wappptzVelocity = CreateWin(new SliderForPTZCameraControlView4(), _viewModel);
                        OperationRelative relative;
                        relative = new OperationRelative()
                        {
                            IsStretch = true,
                            Aligment = SwitchWinAligment.Right
                        };
                        // Right-aligned child of relativeE, which is still collapsed when this
                        // refresh runs, so the window starts shifted right by E's stretched width;
                        // e.g. panel X 1200 and E 400 wide give Left 1600.
                        relative.ParentRelative = relativeE;
                        wappptzVelocity.Tag = relative;
                        InitPosition(GridOfPTZ, win, wappptzVelocity, relative);
                        RefreshWins(relative);
                        wappptzVelocity.Background = Brushes.Transparent;
                        wappptzVelocity.AllowsTransparency = true;
                        wappptzVelocity.Loaded += (ss, ee) =>
                        {
                            TextBoxGotFocusRegisterHelper.RegitsterTextBoxGotFocuseEvent(ss as Window);
                        };
                        wappptzVelocity.Show();
                        _winCollection.Add(wappptzVelocity);
                    }
                    #endregion

                    #region 简易多航点
                    {
                        // Transparent stretched overlay over GridOfEasyMultiPointTip, tracked and
                        // hidden with the others.
                        Window winEasyMultiPointTip = CreateWin(new EasyMultiPointTip(), _viewModel);
                        OperationRelative relative;
                        relative = new OperationRelative()
                        {
                            IsStretch = true,
                        };
                        winEasyMultiPointTip.Tag = relative;
                        InitPosition(GridOfEasyMultiPointTip, win, winEasyMultiPointTip, relative);
                        RefreshWins(relative);
                        winEasyMultiPointTip.Background = Brushes.Transparent;
                        winEasyMultiPointTip.AllowsTransparency = true;
                        winEasyMultiPointTip.Loaded += (ss, ee) =>
                        {
                            TextBoxGotFocusRegisterHelper.RegitsterTextBoxGotFocuseEvent(ss as Window);
                        };
                        winEasyMultiPointTip.Show();
                        _winCollection.Add(winEasyMultiPointTip);
                    }
                    #endregion
                }
                else
                {
                    // Later loads reshow every stored window plus any windows each one owns, in
                    // list order.
                    foreach (Window winItem in _winCollection)
                    {
                        winItem.Show();
                        foreach (Window item in winItem.OwnedWindows)
                        {
                            item.Show();
                        }
                    }
                }

                // Registered on every load because Unloaded unregisters this instance from the
                // messenger.
                Messenger.Default.Register<ShowVideoAddressViewMsg>(this, OnVideoAddressShow);
                _keyboardHook.Down += KeyboardHook_Down;
                _keyboardHook.Up += KeyboardHook_Up;
                // The hook is tied to the host window's handle; a failed start is only logged at
                // debug level, and loading carries on.
                if (!_keyboardHook.StartHook((new WindowInteropHelper(Window.GetWindow(this))).Handle))
                {
                    LogHelper.MainLog.Debug("_keyboardHook.StartHook false");

                }
            }));

        }

        /// <summary>
        /// Undoes the Loaded registrations and hides, rather than closes, every tracked window and
        /// the windows it owns, so the next Loaded can show the same instances again.
        /// </summary>
        private void FlightControlView_Unloaded(object sender, RoutedEventArgs e)
        {
            _keyboardHook.Down -= KeyboardHook_Down;
            _keyboardHook.Up -= KeyboardHook_Up;
            _keyboardHook.StopHook();
            Messenger.Default.Unregister(this);
            foreach (Window win in _winCollection)
            {
                win.Hide();
                foreach (Window item in win.OwnedWindows)
                {
                    item.Hide();
                }
            }
        }

        /// <summary>
        /// Keeps the video address window in _winCollection only while it is open, so Unloaded
        /// hides it and the next Loaded reshows it only in that state.
        /// </summary>
        void OnVideoAddressShow(ShowVideoAddressViewMsg e)
        {
            if (e.IsOpen)
            {
                _winCollection.Add(_videoAddressWin);
                _videoAddressWin.Show();
            }
            else
            {
                _winCollection.Remove(_videoAddressWin);
                _videoAddressWin.Hide();
            }
        }

        /// <summary>
        /// Attached to the three switchable windows. It re-runs RefreshWins from the stored
        /// relative so the switch window follows the target's new size, and it ignores a sender
        /// with no OperationRelative tag.
        /// </summary>
        void Win_SizeChanged(object sender, SizeChangedEventArgs e)
        {

            var winStretable = (sender as Window);
            var relative = winStretable.Tag as OperationRelative;
            if (relative != null)
            {
                RefreshWins(relative);
            }
        }
        /// <summary>
        /// Flips IsStretch in step with the toggle's own checked state (both were equal when the
        /// switch was built). It disables the target window while that window is collapsed, then
        /// re-places both windows.
        /// </summary>
        void TglStretch_Click(object sender, RoutedEventArgs e)
        {
            OperationRelative relative = (sender as ToggleButton).Tag as OperationRelative;
            relative.IsStretch = !relative.IsStretch;
            relative.TargetWin.IsEnabled = relative.IsStretch;
            RefreshWins(relative);
        }


        /// <summary>
        /// Wired only to winE's toggle and run after TglStretch_Click, so the view model flag ends
        /// up matching whether that window is now stretched.
        /// </summary>
        void TglStretch_ClickExForEasyMultiPointTip(object sender, RoutedEventArgs e)
        {
            OperationRelative relative = (sender as ToggleButton).Tag as OperationRelative;
            _viewModel.IsShowedParamSettingAndLoadDeviceCombineView = relative.IsStretch;
        }



        /// <summary>
        /// Holding Shift selects the selected copter's first EasyMultiPointSimpleActionViewModel.
        /// If the copter has none, FirstOrDefault returns null and the selection is cleared. Other
        /// keys, or no selected copter, do nothing.
        /// </summary>
        private void KeyboardHook_Down(object sender, HookEventArgs e)
        {
            var copter = _viewModel.SelectedCopterEty;
            if (copter != null)
            {
                if (e.Key == Key.LeftShift || e.Key == Key.RightShift)
                {
                    copter.SelectedSimpleAction = copter.SimpleActionViewModels.FirstOrDefault(x => x is EasyMultiPointSimpleActionViewModel);
                }
            }
        }

        /// <summary>
        /// Releasing Shift clears the action only while the easy multi-point action is still the
        /// selected one, so an action chosen by other means is left alone; it also hides the go
        /// marker if it is showing.
        /// </summary>
        private void KeyboardHook_Up(object sender, HookEventArgs e)
        {
            var copter = _viewModel.SelectedCopterEty;
            if (copter != null && copter.SelectedSimpleAction is EasyMultiPointSimpleActionViewModel)
            {
                if (e.Key == Key.LeftShift || e.Key == Key.RightShift)
                {
                    copter.SelectedSimpleAction = null;

                    if (_viewModel.IsShowedGoMarker)
                    {
                        _viewModel.IsShowedGoMarker = false;
                    }
                }
            }
        }
    }



}
