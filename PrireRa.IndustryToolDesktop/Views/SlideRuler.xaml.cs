/*
 * A horizontal ruler control: an inner ListBox shows one Mark per integer from _startIndex up to
 * but not including _endIndex, with extra hidden marks on both sides so that Minimum and Maximum
 * can still reach the middle of the view. The Loaded handler finds the ListBox's ScrollViewer and
 * builds the marks. After that, changes to Minimum, Maximum or MarkWidth rebuild them, and changes
 * to Value scroll the list. Scrolling, whether from the ScrollViewer itself or from a mouse drag
 * that moves its offset, flows back into Value, and a flag stops the Value callback from scrolling
 * again. Mouse and touch presses and releases are re-raised through the control's own events.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using GalaSoft.MvvmLight;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// SlideRuler.xaml 的交互逻辑
    /// </summary>
    public partial class SlideRuler
    {
        #region 内部类型
        /// <summary>
        /// 刻度里程数
        /// </summary>
        public class Mark : ObservableObject
        {
            /// <summary>
            /// One tick of the ruler. Height and RotateAngle go through ObservableObject.Set, so
            /// listeners get PropertyChanged; IsShowed and Num are plain properties that raise
            /// nothing if changed after the Mark is created.
            /// </summary>
            private double _Height = 10;//刻度高度

            private double _RotateAngle;//刻度文字角度
            /// <summary>
            /// 是否需要显示
            /// </summary>
            public bool IsShowed { get; set; }
            /// <summary>
            /// 数值
            /// </summary>
            public string Num { get; set; }
            /// <summary>
            /// 刻度高度
            /// </summary>
            public double Height
            {
                get { return _Height; }
                set { Set("Height", ref _Height, value); }
            }
            /// <summary>
            /// 数字文本旋转角度
            /// </summary>
            public double RotateAngle
            {
                get { return _RotateAngle; }
                set { Set(()=> RotateAngle, ref _RotateAngle, value); }
            }
        }
        #endregion

        /// <summary>
        /// Gates the Minimum, Maximum, MarkWidth and Value callbacks: before Loaded there is no
        /// ScrollViewer and no ActualWidth, so those callbacks do nothing and SlideRuler_Loaded
        /// builds with whatever values are current then.
        /// </summary>
        private bool _isLoaded = false;//是否已加载完成

        /// <summary>
        /// _startIndex is the value of the first mark and _endIndex is one past the last, so
        /// _endIndex - _startIndex is the mark count used to convert between Value and scroll
        /// offset.
        /// </summary>
        private int _startIndex, _endIndex;//刻度数值范围

        /// <summary>
        /// The same instance lives as long as the control: RebuildMarks clears and refills it
        /// rather than replacing it, so the Marks getter needs no change notification.
        /// </summary>
        private readonly ObservableCollection<Mark> _marks = new ObservableCollection<Mark>();

        private ScrollViewer _scrollViewer;//内置的滚动控件

        /// <summary>
        /// True only while ScrollViewer_ScrollChanged writes Value, so the Value callback does not
        /// scroll the list back to where it already is.
        /// </summary>
        private bool _bSetValueByScroll = false;//设置Value属性时，是否是内部滚动控件（ScrollViewer）触发的
        
        /// <summary>
        /// 左键按压事件
        /// </summary>
        public event RoutedEventHandler MouseLeftButtonDown;
        /// <summary>
        /// 左键松开事件
        /// </summary>
        public event RoutedEventHandler MouseLeftButtonUp;

        #region 依赖属性
        public ObservableCollection<Mark> Marks
        {
            get { return _marks; }
        }
        /// <summary>
        /// 刻度宽度
        /// </summary>
        public static readonly DependencyProperty MarkWidthProperty = DependencyProperty.Register("MarkWidth", typeof(double), typeof(SlideRuler), new PropertyMetadata(10d, (s, e) =>
          {
              // Rebuilds with the new width, reading Minimum and Maximum from the current
              // properties.
              var sli = s as SlideRuler;
              if (sli != null && sli._isLoaded)
                  sli.RebuildMarks(sli.Minimum, sli.Maximum, (double)e.NewValue);
          }));
        /// <summary>
        /// 刻度粗细
        /// </summary>
        public static readonly DependencyProperty MarkStrokeProperty = DependencyProperty.Register("MarkStroke", typeof(double), typeof(SlideRuler), new PropertyMetadata(2d));
        /// <summary>
        /// 刻度文字旋转角度
        /// </summary>
        public static readonly DependencyProperty TextRotateAngleProperty = DependencyProperty.Register("TextRotateAngle", typeof(double), typeof(SlideRuler), new PropertyMetadata(0d));
        /// <summary>
        /// 刻度颜色
        /// </summary>
        public static readonly DependencyProperty MarkBrushProperty = DependencyProperty.Register("MarkBrush", typeof(Brush), typeof(SlideRuler), new PropertyMetadata(new SolidColorBrush(Color.FromRgb(94, 111, 133))));
        /// <summary>
        /// 最大值
        /// </summary>
        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum", typeof(int), typeof(SlideRuler), new PropertyMetadata(100, (s, e) =>
          {
              var sli = s as SlideRuler;
              if (sli != null && sli._isLoaded)
                  sli.RebuildMarks(sli.Minimum, (int)e.NewValue, sli.MarkWidth);
          }));
        /// <summary>
        /// 最小值
        /// </summary>
        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum", typeof(int), typeof(SlideRuler), new PropertyMetadata(0, (s, e) =>
          {
            var sli = s as SlideRuler;
            if (sli != null && sli._isLoaded)
              sli.RebuildMarks((int)e.NewValue, sli.Maximum, sli.MarkWidth);
        }));
        /// <summary>
        /// 当前值
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(float), typeof(SlideRuler), new PropertyMetadata(0f, (s, e) =>
          {
            var sli = s as SlideRuler;
            // Skipped when the change came from scrolling, because the list is already at that
            // position.
            if (sli != null && sli._isLoaded && !sli._bSetValueByScroll)
            {
              sli.ScrollToValue(sli._scrollViewer, (float)e.NewValue);
            }
        }));
        /// <summary>
        /// 长刻度高度
        /// </summary>
        public static readonly DependencyProperty BigMarkHeightProperty = DependencyProperty.Register("BigMarkHeight", typeof(double), typeof(SlideRuler), new PropertyMetadata(10d, (s, e) =>
          {
              var sli = s as SlideRuler;
            // No _isLoaded check is needed here: before load Marks is empty and the refresh loops
            // over nothing.
            if (sli != null)
              sli.RefreshMarksHeight((double)e.NewValue, sli.SmallMarkHeight);
        }));
        /// <summary>
        /// 短刻度高度
        /// </summary>
        public static readonly DependencyProperty SmallMarkHeightProperty = DependencyProperty.Register("SmallMarkHeight", typeof(double), typeof(SlideRuler), new PropertyMetadata(10d, (s, e) =>
          {
              var sli = s as SlideRuler;
            if (sli != null)
              sli.RefreshMarksHeight(sli.BigMarkHeight, (double)e.NewValue);
        }));
        #endregion

        #region 属性
        /// <summary>
        /// 刻度宽度
        /// </summary>
        public double MarkWidth
        {
            get { return (double)GetValue(MarkWidthProperty); }
            set { SetValue(MarkWidthProperty, value); }
        }
        /// <summary>
        /// 刻度粗细
        /// </summary>
        public double MarkStroke
        {
            get { return (double)GetValue(MarkStrokeProperty); }
            set { SetValue(MarkStrokeProperty, value); }
        }
        /// <summary>
        /// 刻度文字旋转角度
        /// </summary>
        public double TextRotateAngle
        {
            get { return (double) GetValue(TextRotateAngleProperty); }
            set { SetValue(TextRotateAngleProperty, value); }
        }
        /// <summary>
        /// 刻度颜色
        /// </summary>
        public Brush MarkBrush
        {
            get { return (Brush)GetValue(MarkBrushProperty); }
            set { SetValue(MarkBrushProperty, value); }
        }
        /// <summary>
        /// 最大刻度
        /// </summary>
        public int Maximum
        {
            get { return (int)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }
        /// <summary>
        /// 最小刻度
        /// </summary>
        public int Minimum
        {
            get { return (int)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }
        /// <summary>
        /// 当前刻度
        /// </summary>
        public float Value
        {
            get { return (float)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }
        /// <summary>
        /// 大刻度长度
        /// </summary>
        public double BigMarkHeight
        {
            get { return (double)GetValue(BigMarkHeightProperty); }
            set { SetValue(BigMarkHeightProperty, value); }
        }
        /// <summary>
        /// 小刻度长度
        /// </summary>
        public double SmallMarkHeight
        {
            get { return (double)GetValue(SmallMarkHeightProperty); }
            set { SetValue(SmallMarkHeightProperty, value); }
        }
        #endregion

        public SlideRuler()
        {
            InitializeComponent();
            // SlideRuler_Loaded finishes setup, because the ListBox's ScrollViewer and the
            // control's width exist only once the control is loaded.
            this.Loaded += SlideRuler_Loaded;
            this.ManipulationBoundaryFeedback += SlideRuler_ManipulationBoundaryFeedback;

            ListBox.PreviewMouseLeftButtonDown += ListBox_PreviewMouseLeftButtonDown;
            ListBox.PreviewMouseMove += ListBox_PreviewMouseMove;
            ListBox.PreviewMouseLeftButtonUp += ListBox_PreviewMouseLeftButtonUp;
            ListBox.TouchDown += ListBox_TouchDown;
            ListBox.TouchUp += ListBox_TouchUp;
        }

        ~SlideRuler()
        {
            // Detaches the handlers that the constructor and the Loaded handler attached.
            if (_scrollViewer != null)
            {
                _scrollViewer.ScrollChanged -= ScrollViewer_ScrollChanged;
            }
            this.ManipulationBoundaryFeedback -= SlideRuler_ManipulationBoundaryFeedback;
            ListBox.PreviewMouseLeftButtonDown -= ListBox_PreviewMouseLeftButtonDown;
            ListBox.PreviewMouseMove -= ListBox_PreviewMouseMove;
            ListBox.PreviewMouseLeftButtonUp -= ListBox_PreviewMouseLeftButtonUp;
            ListBox.TouchDown -= ListBox_TouchDown;
            ListBox.TouchUp -= ListBox_TouchUp;

        }

        /// <summary>
        /// 重建刻度
        /// </summary>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <param name="markWidth"></param>
        private void RebuildMarks(int min, int max, double markWidth)
        {
            //清掉原有旧的刻度
            Marks.Clear();
            //根据控件宽度及刻度宽度计算需要显示的刻度数目
            double count = Math.Round(ActualWidth / markWidth * markWidth / 2 / (double) markWidth, MidpointRounding.AwayFromZero);
            // The count expression reduces to ActualWidth / 2 / markWidth, rounded, which is the
            // number of marks in half the view. Example: ActualWidth 300 and markWidth 10 give
            // count 15 and a ListBox width of 300. With Minimum 0 and Maximum 100, the marks then
            // run from -15 to 114, 130 in all.
            ListBox.Width = count * 2 * markWidth;
            // Padding of count marks on each side lets Minimum and Maximum be scrolled to the
            // centre of the view.
            _startIndex = min - (int)count;
            _endIndex = max + (int) count;
            for (int i = _startIndex; i < _endIndex; i++)
            {
                //只有在范围内的刻度才会被显示
                string num = i % 10 == 0 ? i.ToString() : string.Empty;
                // Every tenth value, including padding values such as -10, gets a label and the
                // big height; the rest get an empty label and the small height. IsShowed is true
                // only from min through max inclusive.
                Marks.Add(new Mark()
                {
                    Num = num,
                    IsShowed = i >= min && i <= max,
                    Height = string.IsNullOrEmpty(num) ? SmallMarkHeight : BigMarkHeight
                });
            }
        }

        /// <summary>
        /// 刷新刻度高度（根据大小刻度的高度）
        /// </summary>
        /// <param name="bigMarkHeight"></param>
        /// <param name="smallMarkHeight"></param>
        private void RefreshMarksHeight(double bigMarkHeight, double smallMarkHeight)
        {
            foreach (Mark m in Marks)
            {
                // A mark counts as big exactly when it has a label, the same rule RebuildMarks
                // uses.
                m.Height = string.IsNullOrEmpty(m.Num) ? smallMarkHeight : bigMarkHeight;
            }
        }

        #region 事件响应
        /// <summary>
        /// 获取子内容视觉元素
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="parent"></param>
        /// <returns></returns>
        private static T GetVisualChild<T>(DependencyObject parent) where T : Visual
        {
            // Depth-first search that returns the first descendant of type T it meets, checking
            // each child before that child's own subtree. It returns null when no descendant
            // matches.
            T child = default(T);
            var numVisuals = System.Windows.Media.VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < numVisuals; i++)
            {
                var v = (Visual)System.Windows.Media.VisualTreeHelper.GetChild(parent, i);
                child = v as T ?? GetVisualChild<T>(v);
                if (child != null)
                {
                    break;
                }
            }
            return child;
        }

        #region 禁用在边界地方滑动的效果
        void SlideRuler_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            // Marking the event handled suppresses the window's bounce when touch panning runs
            // past the end of the list.
            e.Handled = true;
        }
        #endregion
        #region 加载完成事件
        void SlideRuler_Loaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribes so setup runs once, even if the control is loaded again.
            this.Loaded -= SlideRuler_Loaded;
            var sv = GetVisualChild<ScrollViewer>(ListBox);
            if (sv != null)
            {
                _scrollViewer = sv;
                _scrollViewer.ScrollChanged += ScrollViewer_ScrollChanged;
            }
            // Runs before _isLoaded is set. The new items change ExtentWidth, and
            // ScrollViewer_ScrollChanged answers that by scrolling to the current Value.
            RebuildMarks(Minimum, Maximum, MarkWidth);
            _isLoaded = true;
        }
        #endregion
        #region 滚动刻度，使值位于中间
        void ScrollToValue(ScrollViewer sv, float value)
        {
            // Each mark takes ExtentWidth / markCount of the extent, so scrolling by value -
            // Minimum marks from the left end puts value at the centre. Example: value 50, Minimum
            // 0, 130 marks over 1300 px gives an offset of 500. The left edge then shows mark 35,
            // and the 300 px view centres on 50.
            double hor = (value - Minimum) * (sv.ExtentWidth) / (_endIndex - _startIndex);
            sv.ScrollToHorizontalOffset(hor);
        }
        #endregion
        #region 响应ScrollViewer滚动事件，计算当前里程数
        void ScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            var scv = sender as ScrollViewer;
            if (scv != null)
            {
                // 刻度重建后：滚回当前值的位置，而不是由滚动改变值
                if (e.ExtentWidthChange != 0)
                {
                    ScrollToValue(scv, Value);
                    return;
                }
                // Set around the write so the Value callback does not scroll the list in response.
                _bSetValueByScroll = true;
                try
                {
                    // Inverse of ScrollToValue. Example: offset 500 of 1300 with 130 marks gives 0
                    // + 130 * 500 / 1300 = 50. Offsets between marks give fractional values.
                    double offset = scv.HorizontalOffset/scv.ExtentWidth;
                    Value = Minimum + (float)((_endIndex - _startIndex) * offset);
                }
                catch (Exception)
                {
                }
                // Reset after the catch as well, so later external Value changes still scroll.
                _bSetValueByScroll = false;
            }
        }
        #endregion
        #region ListBox触摸按压，点击，触摸放开事件管理
        /// <summary>
        /// _beginPoint is null when no drag is active. _startHorOffset is the running target offset
        /// and keeps its fraction between moves.
        /// </summary>
        private Point? _beginPoint;
        private double _startHorOffset;
        private void ListBox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // Records where the drag starts and the scroll offset at that moment.
                _beginPoint = e.GetPosition(sender as UIElement);
                _startHorOffset = _scrollViewer.HorizontalOffset;
            }
            (sender as UIElement).CaptureMouse();
            // Re-raises the press through the control's own event with the original arguments.
            MouseLeftButtonDown?.Invoke(this, e);
        }

        private void ListBox_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                if (_beginPoint != null)
                {
                    Point begin = (Point)_beginPoint;

                    if (_scrollViewer != null)
                    {
                        var senderElement = sender as UIElement;

                        if (senderElement != null)
                        {
                            Point end = e.GetPosition(senderElement);

                            // Dividing by 8 slows dragging down: an 80 px drag moves the offset by
                            // 10 px, one mark at width 10. Dragging right lowers the offset and
                            // therefore Value. Example: offset 500 and a move from x 100 to x 140
                            // scroll to 495.
                            double delta = (end.X - begin.X) / 8;

                            // The offset passed is cut down to whole pixels, but _startHorOffset
                            // keeps the exact sum so small moves still add up.
                            _scrollViewer.ScrollToHorizontalOffset((int)(_startHorOffset - delta));
                            
                            _startHorOffset -= delta;

                            // The next move is measured from here, so each delta covers only the
                            // movement since the previous event.
                            _beginPoint = new Point(end.X, end.Y);
                        }
                    }
                }
            }
        }

        private void ListBox_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Clearing the start point stops later moves from scrolling until the next press.
            _beginPoint = null;
            (sender as UIElement).ReleaseMouseCapture();
            MouseLeftButtonUp?.Invoke(this, e);
        }

        private void ListBox_TouchDown(object sender, TouchEventArgs e)
        {
            // Touch only forwards press and release; it records no drag state.
            MouseLeftButtonDown?.Invoke(this, e);
        }

        private void ListBox_TouchUp(object sender, TouchEventArgs e)
        {
            MouseLeftButtonUp?.Invoke(this, e);
        }
        #endregion
        #endregion
    }
}
