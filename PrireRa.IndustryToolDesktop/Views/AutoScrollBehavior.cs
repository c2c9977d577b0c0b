/*
 * Smoothly scrolls an attached ListBox so that a chosen item ends up centred in its viewport, and
 * pauses that motion while the user interacts. Setting ListItemScrollTo or ListItemIndexScrollTo
 * calls TrySetListItem. TrySetListItem uses Cal to plan a per-tick step from the current offset,
 * then starts a dispatcher timer whose ticks apply six equal steps. While IsStarted is true, mouse
 * presses and wheel input set isBlockedScrolling and start a one-second idle timer. After
 * IdleSeconds quiet seconds that timer replans for the remembered index and resumes, and item
 * height is measured lazily from the first container.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Media;
using System.Windows.Threading;

namespace PrireRa.IndustryToolDesktop.Views
{
    public class AutoScrollBehavior : Behavior<ListBox>
    {
        #region 字段
        /// <summary>
        /// Height of one item container, measured from the first one; NaN until a container has
        /// been laid out, and ticks move nothing while it is NaN.
        /// </summary>
        private double itemHeight;
        /// <summary>
        /// Offset added per scroll tick, one sixth of the distance planned by Cal.
        /// </summary>
        private double v;
        /// <summary>
        /// Steps already applied in the current glide, counting from 0 up to 6.
        /// </summary>
        private int timesCount;
        /// <summary>
        /// Offset captured when the glide is planned; each step is computed from it rather than
        /// from the live offset, so steps don't compound.
        /// </summary>
        private double preOffset;
        private double dstOffset;
        private System.Windows.Controls.ScrollViewer scrollViewer;
        /// <summary>
        /// Set by mouse input to suspend the glide until the idle timer clears it.
        /// </summary>
        private bool isBlockedScrolling;
        /// <summary>
        /// Raises Elapsed on a thread-pool thread, so its handler marshals UI work through the
        /// Dispatcher.
        /// </summary>
        private readonly System.Timers.Timer timerForIdle;
        /// <summary>
        /// Whole seconds counted since the last mouse input.
        /// </summary>
        private int countForIdle;
        private int maxIdleSeconds;
        /// <summary>
        /// Index of the target item, or -1 when there is none.
        /// </summary>
        private int listItemIndex;
        private readonly System.Windows.Threading.DispatcherTimer timerForScroll;
        #endregion
        #region 构造函数
        public AutoScrollBehavior()
        {
            this.itemHeight = double.NaN;
            this.timerForIdle = new System.Timers.Timer(1000);
            this.maxIdleSeconds = 7;
            this.listItemIndex = -1;
            // A DispatcherTimer ticks on the UI thread, so the ScrollViewer can be touched
            // directly; six 15 ms ticks give a glide of roughly 90 ms.
            this.timerForScroll = new System.Windows.Threading.DispatcherTimer() { Interval = TimeSpan.FromSeconds(0.015) };
        }
        #endregion
        #region 一般函数
        protected override void OnAttached()
        {
            base.OnAttached();
            this.timerForScroll.Tick += this.TimerForScroll_Tick;
            this.timerForIdle.Elapsed += this.TimerForIdle_Elapsed;
            base.AssociatedObject.Loaded += this.AssociatedObject_Loaded;
            base.AssociatedObject.Unloaded += this.AssociatedObject_Unloaded;
            // ItemsSource has no CLR change event, so the property descriptor's value-changed hook
            // is used; OnDetaching removes the same delegate.
            TypeDescriptor.GetProperties(base.AssociatedObject)["ItemsSource"].AddValueChanged(base.AssociatedObject, this.ListBox_ItemsSourceChanged);
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            this.timerForScroll.Tick -= this.TimerForScroll_Tick;
            this.timerForScroll.IsEnabled = false;
            this.timerForIdle.Elapsed -= this.TimerForIdle_Elapsed;
            this.timerForIdle.Enabled = false;
            base.AssociatedObject.Loaded -= this.AssociatedObject_Loaded;
            base.AssociatedObject.Unloaded -= this.AssociatedObject_Unloaded;
            TypeDescriptor.GetProperties(base.AssociatedObject)["ItemsSource"].RemoveValueChanged(base.AssociatedObject, this.ListBox_ItemsSourceChanged);
        }

        /// <summary>
        /// Expects the template's first visual child to be a Decorator wrapping the ScrollViewer;
        /// any other template shape, including a failed cast, yields null, and then TrySetListItem
        /// does nothing.
        /// </summary>
        private System.Windows.Controls.ScrollViewer TryGetScrollViewer()
        {
            try
            {
                if (VisualTreeHelper.GetChildrenCount(base.AssociatedObject) > 0)
                {
                    return ((Decorator)VisualTreeHelper.GetChild(base.AssociatedObject, 0)).Child as ScrollViewer;
                }
                else
                {
                    return null;
                }
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Reads ActualHeight of the container at index 0, so every item is treated as having that
        /// height; returns NaN when the list is empty or that container hasn't been generated yet.
        /// </summary>
        private double TryGetListItemHeight()
        {
            if (base.AssociatedObject.Items.Count > 0)
            {
                object obj = base.AssociatedObject.ItemContainerGenerator.ContainerFromIndex(0);
                if (obj != null)
                {
                    ListBoxItem listBoxItem = obj as ListBoxItem;
                    if (listBoxItem != null)
                    {
                        return listBoxItem.ActualHeight;
                    }
                }
            }
            return double.NaN;
        }

        /// <summary>
        /// Out-of-range indices, including -1 from a failed IndexOf, clear the target and stop the
        /// glide. A running glide is stopped first so Cal replans from the current offset; while
        /// input blocks scrolling the index is only stored, for the idle timer to resume later.
        /// </summary>
        private void TrySetListItem(int index)
        {
            if ((!(this.scrollViewer == null)))
            {
                if (index >= 0 && index < base.AssociatedObject.Items.Count)
                {
                    this.listItemIndex = index;
                    if (this.listItemIndex >= 0)
                    {
                        if (this.timerForScroll.IsEnabled)
                        {
                            this.timerForScroll.IsEnabled = false;
                        }
                        if (this.Cal(this.listItemIndex) && !this.isBlockedScrolling && !this.timerForScroll.IsEnabled)
                        {
                            this.timerForScroll.IsEnabled = true;
                        }
                    }
                    else
                    {
                        this.timerForScroll.IsEnabled = false;
                    }
                }
                else
                {
                    this.listItemIndex = -1;
                    this.timerForScroll.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// Plans a glide that centres the item: the distance is the item's top minus the current
        /// offset, minus half the viewport, plus half an item. For itemHeight 40, index 10, offset
        /// 0 and viewport 200 this gives 400 - 0 - 100 + 20 = 320, so v is about 53.3 and the final
        /// offset 320 puts the item at 80 to 120, centred in 0 to 200.
        /// </summary>
        private bool Cal(int index)
        {
            if (index >= 0)
            {
                this.timesCount = 0;
                this.preOffset = this.scrollViewer.VerticalOffset;
                this.dstOffset = this.itemHeight * index;
                //中心
                double dst = this.dstOffset - this.preOffset - this.scrollViewer.ViewportHeight / 2 + this.itemHeight / 2;
                this.v = dst / 6;
                return true;
            }
            return false;
        }

        #endregion
        #region 事件
        /// <summary>
        /// The ScrollViewer exists only once the template is applied, so it is looked up here and
        /// kept; the mouse handlers are added here and removed on Unloaded, keeping repeated load
        /// cycles balanced.
        /// </summary>
        private void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.scrollViewer == null)
            {
                this.scrollViewer = this.TryGetScrollViewer();
            }
            base.AssociatedObject.PreviewMouseLeftButtonDown += this.AssociatedObject_PreviewMouseLeftButtonDown;
            base.AssociatedObject.PreviewMouseLeftButtonUp += this.AssociatedObject_PreviewMouseLeftButtonUp;
            base.AssociatedObject.PreviewMouseWheel += this.AssociatedObject_MouseWheel;
        }

        private void AssociatedObject_Unloaded(object sender, RoutedEventArgs e)
        {
            base.AssociatedObject.PreviewMouseLeftButtonDown -= this.AssociatedObject_PreviewMouseLeftButtonDown;
            base.AssociatedObject.PreviewMouseLeftButtonUp -= this.AssociatedObject_PreviewMouseLeftButtonUp;
            base.AssociatedObject.PreviewMouseWheel -= this.AssociatedObject_MouseWheel;
        }

        /// <summary>
        /// Press and release both reset the idle count, so the resume delay is measured from the
        /// latest input.
        /// </summary>
        private void AssociatedObject_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (this.IsStarted)
            {
                this.countForIdle = 0;
                this.isBlockedScrolling = true;
                this.timerForScroll.IsEnabled = false;
                this.timerForIdle.Enabled = true;
            }
        }

        private void AssociatedObject_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (this.IsStarted)
            {
                this.countForIdle = 0;
                this.isBlockedScrolling = true;
                this.timerForScroll.IsEnabled = false;
                this.timerForIdle.Enabled = true;
            }
        }

        private void AssociatedObject_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (this.IsStarted)
            {
                this.countForIdle = 0;
                if (this.timerForScroll.IsEnabled)
                {
                    this.timerForScroll.IsEnabled = false;
                }
                this.isBlockedScrolling = true;
                if (!this.timerForIdle.Enabled)
                {
                    this.timerForIdle.Enabled = true;
                }
            }
        }

        /// <summary>
        /// While the item height is unknown, the new collection is watched so the height can be
        /// measured once items arrive; an empty list halts any glide.
        /// </summary>
        private void ListBox_ItemsSourceChanged(object sender, EventArgs e)
        {
            if (double.IsNaN(this.itemHeight))
            {
                var incc = base.AssociatedObject.ItemsSource as INotifyCollectionChanged;
                if (incc != null)
                {
                    incc.CollectionChanged += this.Incc_CollectionChanged;
                }
            }
            if (base.AssociatedObject.Items.Count == 0)
            {
                this.timerForScroll.IsEnabled = false;
            }
        }

        /// <summary>
        /// On an Add, measurement is queued at Loaded priority so it runs after layout has
        /// generated the containers; once a height is obtained the handler unsubscribes, since the
        /// height is never measured again.
        /// </summary>
        private void Incc_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                var incc = sender as INotifyCollectionChanged;
                if (double.IsNaN(this.itemHeight))
                {
                    this.Dispatcher.BeginInvoke(
                        System.Windows.Threading.DispatcherPriority.Loaded, new Action(() =>
                        {
                            this.itemHeight = this.TryGetListItemHeight();
                            if (!double.IsNaN(this.itemHeight))
                            {
                                incc.CollectionChanged -= this.Incc_CollectionChanged;
                            }
                        }));
                }
                else
                {
                    incc.CollectionChanged -= this.Incc_CollectionChanged;
                }
            }
        }

        /// <summary>
        /// Applies step timesCount of the glide; steps landing outside 0 to ScrollableHeight, or on
        /// the current offset, are skipped but still counted. The seventh tick resets the count and
        /// stops the timer.
        /// </summary>
        private void TimerForScroll_Tick(object sender, EventArgs e)
        {
            if (!isBlockedScrolling && this.scrollViewer != null
                && this.listItemIndex >= 0 && !double.IsNaN(this.itemHeight) && this.IsStarted)
            {
                if (this.timesCount < 6)
                {
                    this.timesCount++;
                    double now = this.preOffset + this.v * this.timesCount;
                    if (!double.IsNaN(now) && now >= 0 && this.scrollViewer.ScrollableHeight >= now &&
                        this.scrollViewer.VerticalOffset != now)
                    {
                        this.scrollViewer.ScrollToVerticalOffset(now);
                    }
                }
                else
                {
                    this.timesCount = 0;
                    (sender as System.Windows.Threading.DispatcherTimer).IsEnabled = false;
                }
            }
            // Retried on every tick until a container exists, regardless of the guards above.
            if (double.IsNaN(this.itemHeight))
            {
                this.itemHeight = this.TryGetListItemHeight();
            }
        }

        /// <summary>
        /// Counts seconds since the last input; on reaching maxIdleSeconds it replans from the
        /// current offset on the UI thread, lifts the block and restarts scrolling, then stops
        /// itself and resets the count.
        /// </summary>
        private void TimerForIdle_Elapsed(object sender, ElapsedEventArgs e)
        {
            this.countForIdle++;
            if (this.countForIdle >= this.maxIdleSeconds)
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    this.timerForScroll.IsEnabled = false;
                    if (this.listItemIndex >= 0 && this.listItemIndex < base.AssociatedObject.Items.Count && this.Cal(this.listItemIndex))
                    {
                        this.isBlockedScrolling = false;
                        this.timerForScroll.IsEnabled = true;
                    }
                }));
                (sender as System.Timers.Timer).Enabled = false;
                this.countForIdle = 0;
            }
        }
        #endregion
        #region 依赖属性
        public static readonly DependencyProperty ListItemScrollToProperty = DependencyProperty.Register(
            "ListItemScrollTo",
            typeof(object),
            typeof(AutoScrollBehavior),
            new PropertyMetadata(null, new PropertyChangedCallback(
                delegate (DependencyObject s, DependencyPropertyChangedEventArgs e)
                {
                    var o = s as AutoScrollBehavior;
                    if (o != null)
                    {
                        if (e.NewValue != null)
                        {
                            // IndexOf gives -1 for an item not in the list, which TrySetListItem
                            // treats as out of range.
                            o.listItemIndex = o.AssociatedObject.Items.IndexOf(e.NewValue);
                            o.TrySetListItem(o.listItemIndex);
                        }
                        else
                        {
                            // A null item only clears the index; the tick's listItemIndex guard
                            // then keeps the view still.
                            o.listItemIndex = -1;
                        }
                    }
                })));

        public object ListItemScrollTo
        {
            get { return (object)base.GetValue(ListItemScrollToProperty); }
            set { base.SetValue(ListItemScrollToProperty, value); }
        }

        public static readonly DependencyProperty ListItemIndexScrollToProperty = DependencyProperty.Register(
            "ListItemIndexScrollTo",
            typeof(int),
            typeof(AutoScrollBehavior),
            new PropertyMetadata(-1, new PropertyChangedCallback(
                delegate (DependencyObject s, DependencyPropertyChangedEventArgs e)
                {
                    var o = s as AutoScrollBehavior;
                    if (o != null)
                    {
                        o.TrySetListItem((int)e.NewValue);
                    }
                })));

        public int ListItemIndexScrollTo
        {
            get { return (int)base.GetValue(ListItemIndexScrollToProperty); }
            set { base.SetValue(ListItemIndexScrollToProperty, value); }
        }

        public static readonly DependencyProperty IsStartedProperty = DependencyProperty.Register(
            "IsStarted",
            typeof(bool),
            typeof(AutoScrollBehavior),
            new PropertyMetadata(false, new PropertyChangedCallback(
                delegate (DependencyObject s, DependencyPropertyChangedEventArgs e)
                {
                    var o = s as AutoScrollBehavior;
                    if (o != null)
                    {
                        // Starting or stopping switches the scroll timer directly and records the
                        // current offset.
                        o.timerForScroll.IsEnabled = (bool)e.NewValue;
                        if (o.scrollViewer != null)
                        {
                            o.preOffset = o.scrollViewer.VerticalOffset;
                        }
                    }
                })));

        public bool IsStarted
        {
            get { return (bool)base.GetValue(IsStartedProperty); }
            set { base.SetValue(IsStartedProperty, value); }
        }

        public static readonly DependencyProperty IdleSecondsProperty = DependencyProperty.Register(
            "IdleSeconds",
            typeof(int),
            typeof(AutoScrollBehavior),
            new PropertyMetadata(7, new PropertyChangedCallback(
                delegate (DependencyObject s, DependencyPropertyChangedEventArgs e)
                {
                    var o = s as AutoScrollBehavior;
                    if (o != null)
                    {
                        o.maxIdleSeconds = (int)e.NewValue;
                        // Values below 2 are raised to 2 in the field; the dependency property
                        // itself keeps the value as set.
                        if (o.maxIdleSeconds < 2)
                        {
                            o.maxIdleSeconds = 2;
                        }
                    }
                })));

        public int IdleSeconds
        {
            get { return (int)base.GetValue(IdleSecondsProperty); }
            set { base.SetValue(IdleSecondsProperty, value); }
        }

        #endregion
    }
}
