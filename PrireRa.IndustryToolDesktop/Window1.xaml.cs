/*
 * Code-behind for a test window that is also its own binding source for three numeric properties,
 * raising PropertyChanged only when a value actually changes. On load it hooks preview mouse and
 * touch handlers on a slider and fills a list box with 200 generated log lines. A button picks one
 * of those lines at random to set asb's scroll target. Another button reparents an external window
 * handle into a panel through SetParent. Two ScrollViewer preview handlers share _beginPoint and
 * _startHorOffset so that a left-button drag pans content horizontally; the press handler must run
 * before the move handler to seed them.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.ViewModel;

namespace PrireRa.IndustryToolDesktop
{
    public partial class Window1 : Window, System.ComponentModel.INotifyPropertyChanged
    {
        Z36NZoomCameraControlViewModel vm;
        CopterModel copterModel;

        public List<string> autoScrollTestList = new List<string>();

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The defaults are Alt 15, Min 15 and Max 500. Each setter skips the notification when the
        /// new value equals the old one, so bindings are not refreshed needlessly.
        /// </summary>
        private float _Alt = 15f;
        public float Alt
        {
            get
            {
                return _Alt;
            }
            set
            {
                if (_Alt != value)
                {
                    _Alt = value;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Alt"));
                    }
                }
            }
        }

        private int _Min = 15;
        public int Min
        {
            get
            {
                return _Min;
            }
            set
            {
                if (_Min != value)
                {
                    _Min = value;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Min"));
                    }
                }
            }
        }
        private int _Max = 500;
        public int Max
        {
            get
            {
                return _Max;
            }
            set
            {
                if (_Max != value)
                {
                    _Max = value;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Max"));
                    }
                }
            }
        }

        /// <summary>
        /// These are Win32 imports. SetLastError on MoveWindow and ShowWindow lets
        /// Marshal.GetLastWin32Error report failures from those two calls.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "MoveWindow", SetLastError = true)]
        protected static extern bool MoveWindow(IntPtr hWnd, int X, int Y, int nWidth, int nHeight, bool bRepaint);

        [DllImport("kernel32.dll", EntryPoint = "GetLastError")]
        protected static extern Int32 GetLastError();


        [DllImport("user32.dll", EntryPoint = "SetParent")]
        protected static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);

        [DllImport("user32.dll", EntryPoint = "FindWindow")]
        protected static extern IntPtr FindWindow(string lpClassName, string lpWindowName);


        [DllImport("user32.dll", EntryPoint = "ShowWindow", SetLastError = true)]
        protected static extern Int32 ShowWindow(IntPtr hWnd, UInt32 nCmdShow);

        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        protected static extern IntPtr SendMessage(IntPtr hWnd, Int32 Msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", EntryPoint = "PostMessage")]
        protected static extern Int32 PostMessage(IntPtr hWnd, Int32 Msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Handle of the external window to embed; zero means none, and then BtnGetSD_Click does
        /// nothing.
        /// </summary>
        IntPtr winHWND;
        public Window1()
        {
            InitializeComponent();
            this.Loaded += Window1_Loaded;
        }

        private void Window1_Loaded(object sender, RoutedEventArgs e)
        {
            var context = SynchronizationContext.Current;

            Slider.PreviewMouseLeftButtonDown += Slider_PreviewMouseLeftButtonDown;
            Slider.PreviewMouseLeftButtonUp += Slider_PreviewMouseLeftButtonUp;
            Slider.PreviewTouchDown += Slider_PreviewTouchDown;
            Slider.PreviewTouchUp += Slider_PreviewTouchUp;

            // The entries are built before the list is assigned as ItemsSource. List<T> raises no
            // change notifications, so items added later would not appear unless the source is
            // reset.
            for (int i = 0; i < 200; i++)
            {
                autoScrollTestList.Add($"这是模拟第 {i + 1} 条日志 ...");
            }
            ListBox.ItemsSource = autoScrollTestList;
        }

        private void BtnGetSD_Click(object sender, RoutedEventArgs e)
        {
            if (winHWND != IntPtr.Zero)
            {
                // Panel.Handle supplies a Win32 window handle, so the foreign window becomes its
                // child and is drawn inside the panel's area.
                SetParent(winHWND, Panel.Handle);
            }
        }

        private void BtnAutoScrollTest_Click(object sender, RoutedEventArgs e)
        {
            // Picks a random index into the generated list and hands the chosen text to asb as the
            // item to scroll to.
            int index = new Random().Next(0, autoScrollTestList.Count - 1);
            asb.ListItemScrollTo = autoScrollTestList[index];
        }

        private async void BtnGetDeviceInfo_Click(object sender, RoutedEventArgs e)
		{
        }

        private Point? _beginPoint = null;

        double _startHorOffset = 0d;

        private void ScrollViewer_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                ScrollViewer menuListScrollViewer = sender as ScrollViewer;

                // The press position and current horizontal offset seed the drag that the move
                // handler continues.
                this._beginPoint = e.GetPosition(menuListScrollViewer);
                this._startHorOffset = menuListScrollViewer.HorizontalOffset;
            }
        }

        private void ScrollViewer_PreviewMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // This stays null until a left-button press inside the ScrollViewer has recorded a
                // start point.
                if (this._beginPoint != null)
                {
                    Point _currentPoint = this._beginPoint.GetValueOrDefault();
                    ScrollViewer menuListScrollViewer = sender as ScrollViewer;
                    if (menuListScrollViewer != null)
                    {
                        var position = e.GetPosition(menuListScrollViewer);
                        // Only the change since the last move event is applied, because
                        // _beginPoint is reset each time. For example, with begin X 100, current X
                        // 130 and offset 200, the delta is 30 and the new offset is 170, so the
                        // content follows the pointer.
                        var offset = position.X - _currentPoint.X;
                        menuListScrollViewer.ScrollToHorizontalOffset(this._startHorOffset - offset);
                        this._startHorOffset -= offset;
                        this._beginPoint = position;
                    }
                }
            }
        }

        private void Slider_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            

        }

        private void Slider_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
  
        }

        private void Slider_PreviewTouchDown(object sender, System.Windows.Input.TouchEventArgs e)
        {

        }

        private void Slider_PreviewTouchUp(object sender, System.Windows.Input.TouchEventArgs e)
        {
  
        }
    }
}
