/*
 * Adds drag-to-move support to WPF ListBox controls through two attached properties. Setting
 * ScrollOnNewItem to true hooks the list box's Loaded and Unloaded events; on load a DragMgr is
 * created and kept in a static map keyed by the list box, and on unload it is disposed and the
 * Loaded hook restored so a later load builds a fresh one. RaiseDragUIElementName keeps, in a
 * second static map, the element Name that a press must land on before DragMgr will start a drag.
 * Once the pointer passes the system drag threshold, the manager snapshots the item into a
 * DragAdorner, hides the item, runs DoDragDrop with the item's DataContext, and afterwards removes
 * the adorner and shows the item again. DragMgr2 follows the same path but lets BeginningToDrag
 * subscribers veto a drag instead of matching a name.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Views;

namespace PrireRa.IndustryToolDesktop.Helpers
{
    /// <summary>
    /// Static host for the attached properties and the per-ListBox state they drive; the nested
    /// managers do the actual pointer and drag handling.
    /// </summary>
    public class ListBoxDragAndDropBehavior
    {
        /// <summary>
        /// One live DragMgr per loaded list box that has ScrollOnNewItem set; entries are added in
        /// ListBox_Loaded and disposed and removed on unload or when the property is turned off.
        /// </summary>
        private static readonly Dictionary<ListBox, DragMgr> _associations = new Dictionary<ListBox, DragMgr>();
        /// <summary>
        /// Element Name per list box that DragMgr compares against the pressed element's Name; a
        /// list box with no entry never starts a drag in DragMgr.
        /// </summary>
        private static readonly Dictionary<ListBox, string> _raisedDragElementNames = new Dictionary<ListBox, string>();

        /// <summary>
        /// Attached bool, default false; turning it on is what wires a list box up for dragging,
        /// since the change callback hooks Loaded and Unloaded.
        /// </summary>
        public static readonly DependencyProperty ScrollOnNewItemProperty = DependencyProperty.RegisterAttached(
            "ScrollOnNewItem", typeof(bool), typeof(ListBoxDragAndDropBehavior),
            new UIPropertyMetadata(false, OnScrollOnNewItemChanged));


        /// <summary>
        /// Attached string, default empty; the change callback mirrors a non-empty value into
        /// _raisedDragElementNames and removes the entry otherwise.
        /// </summary>
        public static readonly DependencyProperty RaiseDragUIElementNameProperty =
            DependencyProperty.RegisterAttached("RaiseDragUIElementName", typeof(string),
                typeof(ListBoxDragAndDropBehavior),
                new PropertyMetadata(string.Empty, OnRaiseDragUIElementNameChanged));

        /// <summary>
        /// Attached-property setter for ScrollOnNewItem, used when the value is set from XAML or
        /// code; the change callback does the hooking.
        /// </summary>
        public static void SetScrollOnNewItem(DependencyObject obj, bool value)
        {
            obj.SetValue(ScrollOnNewItemProperty, value);
        }

        /// <summary>
        /// Attached-property setter for RaiseDragUIElementName; see OnRaiseDragUIElementNameChanged
        /// for how the name is stored.
        /// </summary>
        public static void SetRaiseDragUIElementName(DependencyObject obj, string value)
        {
            obj.SetValue(RaiseDragUIElementNameProperty, value);
        }


        /// <summary>
        /// Turning the value on only subscribes to Loaded and Unloaded, so no DragMgr exists until
        /// the list box loads; turning it off unsubscribes and tears down any existing manager at
        /// once.
        /// </summary>
        public static void OnScrollOnNewItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The property may be attached to any DependencyObject, but only list boxes get drag
            // handling; anything else is ignored.
            if (!(d is ListBox listBox)) return;

            bool oldValue = (bool)e.OldValue, newValue = (bool)e.NewValue;
            // Guards against hooking the same handlers twice when the value is reassigned without
            // changing.
            if(newValue == oldValue)
            {
                return;
            }
            if (newValue)
            {
                listBox.Loaded += ListBox_Loaded;
                listBox.Unloaded += ListBox_Unloaded;
            }
            else
            {
                listBox.Loaded -= ListBox_Loaded;
                listBox.Unloaded -= ListBox_Unloaded;
                // Disposing unhooks every event the manager attached to the list box before the
                // entry is dropped from the map.
                if (_associations.ContainsKey(listBox))
                {
                    _associations[listBox].Dispose();
                    _associations.Remove(listBox);
                }
            }

        }

        /// <summary>
        /// Keeps _raisedDragElementNames in step with the property so a name change after load
        /// takes effect on the next press.
        /// </summary>
        private static void OnRaiseDragUIElementNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is ListBox listBox)) return;

            if (e.NewValue != e.OldValue)
            {
               var elementName = e.NewValue?.ToString();

                // A null or empty name removes the entry, which leaves the list box with no handle
                // that DragMgr will accept.
                if (!string.IsNullOrEmpty(elementName))
                {
                    _raisedDragElementNames[listBox] = elementName;
                }
                else
                {
                    _raisedDragElementNames.Remove(listBox);
                }
            }

        }

        /// <summary>
        /// Builds the drag manager once the list box is in the visual tree, then switches the event
        /// hooks so the next action expected is an unload.
        /// </summary>
        private static void ListBox_Loaded(object sender, RoutedEventArgs e)
        {
            ListBox listBox = (ListBox)sender;
            if (listBox.Items == null)
            {
                return;
            }

            // Assigning through the indexer replaces whatever manager the map already holds for
            // this list box.
            _associations[listBox] = new DragMgr(listBox);

            // ListBox_Unloaded removes the name entry, so it is read back from the property here
            // to restore it after a reload.
            var elementName = listBox.GetValue(RaiseDragUIElementNameProperty) as string;
            if (!string.IsNullOrEmpty(elementName))
            {
                _raisedDragElementNames[listBox] = elementName;
            }

            // Removing Unloaded before adding it again leaves exactly one subscription, however
            // many times the hook was added before.
            listBox.Loaded -= ListBox_Loaded;
            listBox.Unloaded -= ListBox_Unloaded;
            listBox.Unloaded += ListBox_Unloaded;
        }

        /// <summary>
        /// Mirror of ListBox_Loaded: disposes the manager and drops the name, then re-arms Loaded
        /// so the list box is rebuilt if it returns to the tree.
        /// </summary>
        private static void ListBox_Unloaded(object sender, RoutedEventArgs e)
        {
            ListBox listBox = (ListBox)sender;

            if (_associations.ContainsKey(listBox))
            {
                _associations[listBox].Dispose();
                _associations.Remove(listBox);
            }

            if (_raisedDragElementNames.ContainsKey(listBox))
            {
                _raisedDragElementNames.Remove(listBox);
            }

            // Swapping the hooks here and in ListBox_Loaded keeps the list box alternating between
            // waiting for load and waiting for unload.
            listBox.Unloaded -= ListBox_Unloaded;
            listBox.Loaded += ListBox_Loaded;
        }
        /// <summary>
        /// Per-list-box drag controller; a drag starts only from a press on an element whose Name
        /// matches the entry for this list box in _raisedDragElementNames.
        /// </summary>
        internal class DragMgr : IDisposable
        {
            #region Member Variables

            /// <summary>
            /// Adorner showing the snapshot of the dragged item; non-null only between
            /// InitializeAdornerLayer and FinishDragOperation.
            /// </summary>
            private DragAdorner _dragAdorner;
            /// <summary>
            /// Holds the press point until the drag starts, then is re-read relative to the list
            /// box and serves as the anchor UpdateDragAdornerLocation measures pointer movement
            /// from.
            /// </summary>
            private Point _ptMouseDown;
            private readonly ListBox _listBox;

            /// <summary>
            /// Index of the ListBoxItem that holds the pressed element, as reported by the item
            /// container generator; used to find the container again during and after the drag.
            /// </summary>
            private int _selectedIndex;

            #endregion Member Variables

            /// <summary>
            /// Subscribes to the preview pointer events to detect a drag, and to the drag events to
            /// move and show or hide the adorner while DoDragDrop runs; Dispose removes the same
            /// seven handlers.
            /// </summary>
            public DragMgr(ListBox listBox)
            {
                _listBox = listBox;
                _listBox.PreviewMouseLeftButtonDown += ListBox_MouseLeftButtonDown;
                _listBox.PreviewMouseMove += ListBox_PreviewMouseMove;

                _listBox.PreviewTouchDown += ListBox_TouchDown;
                _listBox.PreviewTouchMove += ListBox_PreviewTouchMove;

                _listBox.DragEnter += ListBox_DragEnter;
                _listBox.DragLeave += ListBox_DragLeave;
                _listBox.DragOver += ListBox_DragOver;
            }

            #region Event Handling 处理事件

            /// <summary>
            /// Set by a press on the named handle and cleared by FinishDragOperation; move handlers
            /// do nothing while it is false.
            /// </summary>
            private bool _isAllowDrag = false;

            #region TouchEvent触控事件

            /// <summary>
            /// Touch counterpart of the left-button press: records the start point and the item
            /// index when the touched element carries the registered name.
            /// </summary>
            private void ListBox_TouchDown(object sender, TouchEventArgs e)
            {
                if (e.Source == _listBox)
                {
                    var source = e.OriginalSource as FrameworkElement;
                    // A list box without a registered name never passes this check, so touch
                    // dragging stays off for it.
                    if (source != null && _raisedDragElementNames.TryGetValue(_listBox, out string name))
                    {
                        if (name == source.Name)
                        {
                            _isAllowDrag = true;
                            _ptMouseDown = e.TouchDevice.GetTouchPoint(_listBox).Position;
                            ListBoxItem draggedItem = FindVisualParent<ListBoxItem>(e.OriginalSource as UIElement);
                            _selectedIndex = _listBox.ItemContainerGenerator.IndexFromContainer(draggedItem);
                            // Marking the touch handled keeps later handlers on this event route
                            // from processing the same touch.
                            e.Handled = true;
                        }
                    }
                }
            }

            /// <summary>
            /// Starts the drag once the touch has moved farther than the system minimum in either
            /// axis, following the same steps as the mouse path.
            /// </summary>
            private void ListBox_PreviewTouchMove(object sender, TouchEventArgs e)
            {
                if (_isAllowDrag)
                {
                    Point mousePos = e.TouchDevice.GetTouchPoint(null).Position;
                    Vector diff = _ptMouseDown - mousePos;

                    double minHorizontalDragDistance = SystemParameters.MinimumHorizontalDragDistance;
                    double minVerticalDragDistance = SystemParameters.MinimumVerticalDragDistance;
                    // Either axis alone is enough: with both minimums at 4, a move of (3, 5)
                    // starts a drag because the vertical distance exceeds 4.
                    if (Math.Abs(diff.X) > minHorizontalDragDistance || Math.Abs(diff.Y) > minVerticalDragDistance)
                    {
                        // The container can be missing if the generator has not finished or the
                        // item has been recycled, in which case the drag is skipped.
                        ListBoxItem draggedItem = GetListBoxItem(_selectedIndex);

                        if (draggedItem == null)
                        {
                            return;
                        }

                        // The adorner is added before the item is hidden so a visible copy stays
                        // under the finger during the drag.
                        AdornerLayer adornerLayer = InitializeAdornerLayer(draggedItem);
                        draggedItem.Opacity = 0.0;
                        //调用DragDrop并且传一个数据和DragDropEffects
                        _ptMouseDown = e.TouchDevice.GetTouchPoint(_listBox).Position;
                        // DoDragDrop blocks until the drop completes or is cancelled, so the
                        // clean-up below runs only after the whole drag is over.
                        DragDrop.DoDragDrop(_listBox, draggedItem.DataContext, DragDropEffects.Move);

                        // Removes the adorner and clears _isAllowDrag so the next move does not
                        // start another drag until a fresh press on the handle.
                        FinishDragOperation(draggedItem, adornerLayer);
                        draggedItem.Opacity = 1.0;
                    }
                }
            }

            #endregion TouchEvent触控事件

            #region MouseEvent鼠标事件

            //按下鼠标左键时
            private void ListBox_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
            {
                // Cleared on every press so a press outside the handle cannot start a drag left
                // armed by an earlier one.
                _isAllowDrag = false;
                // Acts only when the event's Source is the list box itself.
                if (e.Source == _listBox)
                {
                    if (e.OriginalSource is FrameworkElement source)
                    {
                        if (_raisedDragElementNames.TryGetValue(_listBox, out string name))
                        {
                            // The pressed element must carry exactly the registered Name; a press
                            // anywhere else in the item does not arm a drag.
                            if (name == source.Name)
                            {
                                _isAllowDrag = true;
                                // Stored relative to the list box; it is overwritten again just
                                // before DoDragDrop.
                                _ptMouseDown = e.GetPosition(_listBox);
                                ListBoxItem draggedItem = FindVisualParent<ListBoxItem>(e.OriginalSource as UIElement);
                                _selectedIndex = _listBox.ItemContainerGenerator.IndexFromContainer(draggedItem);
                            }
                        }
                    }
                }
            }

            //移动鼠标时－－－－－－先判断是否有拖动鼠标的动作
            private void ListBox_PreviewMouseMove(object sender, MouseEventArgs e)
            {
                // Starts the drag once the left button is still down and the pointer has moved
                // past the system drag threshold since the press.
                if (_isAllowDrag)
                {
                    Point mousePos = e.GetPosition(null);

                    Vector diff = _ptMouseDown - mousePos;
                    double minHorizontalDragDistance = SystemParameters.MinimumHorizontalDragDistance;
                    double minVerticalDragDistance = SystemParameters.MinimumVerticalDragDistance;

                    // A released button means the press ended without a drag, so moves after it
                    // are ignored even while _isAllowDrag stays set.
                    if (e.LeftButton == MouseButtonState.Pressed)
                    {
                        if (Math.Abs(diff.X) > minHorizontalDragDistance || Math.Abs(diff.Y) > minVerticalDragDistance)
                        {
                            ListBoxItem draggedItem = GetListBoxItem(_selectedIndex);

                            if (draggedItem == null)
                            {
                                return;
                            }
                            // Opacity 0 hides the real item while leaving its slot in the layout,
                            // so the list does not reflow during the drag.
                            AdornerLayer adornerLayer = InitializeAdornerLayer(draggedItem);
                            //模拟半透明效果
                            draggedItem.Opacity = 0.0;
                            //调用DragDrop并且传一个数据和DragDropEffects
                            _ptMouseDown = e.GetPosition(_listBox);
                            // Only the item's DataContext is passed as drag data, with Move as the
                            // sole allowed effect; drop targets receive that object, not the
                            // container.
                            DragDrop.DoDragDrop(_listBox, draggedItem.DataContext, DragDropEffects.Move);

                            // Opacity is restored after FinishDragOperation so the item reappears
                            // once the adorner is gone, whatever the drop result.
                            FinishDragOperation(draggedItem, adornerLayer);
                            draggedItem.Opacity = 1.0;
                        }
                    }
                }
            }

            #endregion MouseEvent鼠标事件

            //拖拽进入点
            private void ListBox_DragEnter(object sender, DragEventArgs e)
            {
                // Re-entry after a DragLeave repositions the adorner before showing it, so it does
                // not flash at its old location.
                if (_dragAdorner != null && _dragAdorner.Visibility != Visibility.Visible)
                {
                    UpdateDragAdornerLocation();
                    _dragAdorner.Visibility = Visibility.Visible;
                }
            }

            //拖拽离开点
            private void ListBox_DragLeave(object sender, DragEventArgs e)
            {
                // DragLeave also fires when the pointer crosses between child elements inside the
                // list box, so the adorner is hidden only when the pointer lies outside the list
                // box's rendered content.
                if (!CheckIsMouseOver(_listBox))
                {
                    if (_dragAdorner != null)
                    {
                        _dragAdorner.Visibility = Visibility.Hidden;
                    }
                }
            }

            //拖拽移动
            private void ListBox_DragOver(object sender, DragEventArgs e)
            {
                // Fires repeatedly while the pointer moves over the list box, keeping the adorner
                // under it.
                UpdateDragAdornerLocation();
            }



            #endregion Event Handling 处理事件

            #region Helper Functions 辅助函数

            #region AdornerDragItem添加装饰

            /// <summary>
            /// Renders the item into a brush 10 units larger in each direction and wraps it in a
            /// semi-transparent DragAdorner on the list box's adorner layer. Example: an item of
            /// 200 x 30.5 gives a 210 x 40.5 request and a 210 x 41 pixel bitmap at 96 DPI.
            /// </summary>
            private AdornerLayer InitializeAdornerLayer(ListBoxItem itemToDrag)
            {
                Brush brush = CreateBitmapSourceFromVisual(itemToDrag.ActualWidth + 10, itemToDrag.ActualHeight + 10, itemToDrag, true);
                // The adorner is sized to the item's RenderSize, not the padded bitmap size.
                _dragAdorner = new DragAdorner(_listBox, itemToDrag.RenderSize, brush) { Opacity = 0.8 }; ;
                var layer = AdornerLayer.GetAdornerLayer(_listBox);
                layer.Add(_dragAdorner);
                return layer;
            }

            /// <summary>
            /// Undoes InitializeAdornerLayer and disarms the drag; the item's opacity is restored
            /// by the caller.
            /// </summary>
            private void FinishDragOperation(ListBoxItem draggedItem, AdornerLayer adornerLayer)
            {
                //调用Remove移除DragAdorner的实例
                if (adornerLayer != null && _dragAdorner != null)
                {
                    adornerLayer.Remove(_dragAdorner);
                    // Clearing the field makes the drag event handlers treat the adorner as gone.
                    _dragAdorner = null;
                }
                _isAllowDrag = false;
            }

            /// <summary>
            /// The horizontal offset is the pointer's travel since the anchor; the vertical offset
            /// starts from the item's top in list-box coordinates plus the pointer's vertical
            /// travel. Example: anchor (50, 120), item top at 100, pointer at (80, 160) gives left
            /// 30 and top 100 + 40 = 140.
            /// </summary>
            private void UpdateDragAdornerLocation()
            {
                if (_dragAdorner != null)
                {
                    Point position = MouseUtilities.GetMousePosition(_listBox);

                    double left = position.X - _ptMouseDown.X;

                    //让DragAdorner指向ListBoxItem
                    ListBoxItem draggedItem = GetListBoxItem(_selectedIndex);
                    // Without a container the offsets are left as they were, so the adorner stays
                    // where it was last placed.
                    if (draggedItem != null)
                    {
                        Point itemMousePosition = draggedItem.TranslatePoint(new Point(0, 0), _listBox);
                        double top = itemMousePosition.Y + position.Y - _ptMouseDown.Y;

                        //调用DragAdorner的SetOffset方法更新DragAdorner的位置
                        _dragAdorner.SetOffsets(left, top);
                    }
                }
            }

            /// <summary>
            /// Returns null rather than looking up a container when containers are not yet
            /// generated or the index is -1.
            /// </summary>
            private ListBoxItem GetListBoxItem(int index)
            {
                // -1 is what the generator returns for an element that is not an item container,
                // and ContainersGenerated is required before ContainerFromIndex can be relied on.
                if (_listBox.ItemContainerGenerator.Status != GeneratorStatus.ContainersGenerated || index == -1)
                {
                    return null;
                }
                return _listBox.ItemContainerGenerator.ContainerFromIndex(index) as ListBoxItem;
            }

            //鼠标元素检查
            private bool CheckIsMouseOver(Visual target)
            {
                //得到目标控件大小
                Rect bounds = VisualTreeHelper.GetDescendantBounds(target);

                //获取当前窗口上的鼠标位置
                Point mousePos = MouseUtilities.GetMousePosition(target);

                //判断
                return bounds.Contains(mousePos);
            }

            //获取鼠标点击的控件对象
            private T FindVisualParent<T>(DependencyObject child) where T : DependencyObject
            {
                // Walks up the visual tree one parent at a time, starting above the given element,
                // and returns the first ancestor of type T, or null on reaching the root.
                var parentObject = VisualTreeHelper.GetParent(child);

                if (parentObject == null) return null;

                var parent = parentObject as T;
                if (parent != null)
                {
                    return parent;
                }
                else
                {
                    return FindVisualParent<T>(parentObject);
                }
            }

            //图像生成
            private Brush CreateBitmapSourceFromVisual(double width, double height,
                                        Visual visualToRender, bool undoTransformation)
            {
                // A null visual yields a null brush, which is passed on to the DragAdorner as is.
                if (visualToRender == null)
                {
                    return null;
                }

                //渲染视觉到渲染目标位图
                RenderTargetBitmap renderTarget = new RenderTargetBitmap((int)Math.Ceiling(width),
                    (int)Math.Ceiling(height), 96, 96, PixelFormats.Pbgra32);

                //撤消变换
                if (undoTransformation)
                {
                    // Drawing through a VisualBrush at the origin captures the visual's appearance
                    // without its offset inside its parent, which a direct Render of the visual
                    // would keep.
                    DrawingVisual dv = new DrawingVisual();

                    using (DrawingContext dc = dv.RenderOpen())
                    {
                        VisualBrush vb = new VisualBrush(visualToRender);
                        dc.DrawRectangle(vb, null, new Rect(new Point(), new Size(width, height)));
                    }

                    // Renders the drawing into the bitmap sized from the ceiling of the requested
                    // width and height.
                    renderTarget.Render(dv);
                }
                else
                {
                    renderTarget.Render(visualToRender);
                }

                // Make the brush.
                renderTarget.Freeze();
                // The bitmap is frozen first, so the brush wraps an image that cannot change
                // afterwards.
                ImageBrush brush = new ImageBrush();
                brush.ImageSource = renderTarget;

                return brush;
            }

            #endregion AdornerDragItem添加装饰

            #endregion Helper Functions 辅助函数

            #region IDisposable

            /// <summary>
            /// Unhooks the same seven handlers the constructor attached; an adorner still on the
            /// layer is not removed here.
            /// </summary>
            public void Dispose()
            {
                _listBox.PreviewMouseLeftButtonDown -= ListBox_MouseLeftButtonDown;
                _listBox.PreviewMouseMove -= ListBox_PreviewMouseMove;

                _listBox.PreviewTouchDown -= ListBox_TouchDown;
                _listBox.PreviewTouchMove -= ListBox_PreviewTouchMove;

                _listBox.DragEnter -= ListBox_DragEnter;
                _listBox.DragLeave -= ListBox_DragLeave;
                _listBox.DragOver -= ListBox_DragOver;
            }

            #endregion IDisposable
        }
        /// <summary>
        /// 拖动触发
        /// </summary>
        internal class DragMgr2 : IDisposable
        {
            #region Member Variables

            private DragAdorner _dragAdorner;
            private Point _ptMouseDown;
            private readonly ListBox _listBox;

            private int _selectedIndex;

            #endregion Member Variables

            /// <summary>
            /// Same drag mechanics as DragMgr, but a press anywhere on the list box arms the drag
            /// and BeginningToDrag subscribers decide whether it may proceed by setting IsHandled.
            /// </summary>
            public DragMgr2(ListBox listBox)
            {
                _listBox = listBox;
                _listBox.PreviewMouseLeftButtonDown += ListBox_MouseLeftButtonDown;
                _listBox.PreviewMouseMove += ListBox_PreviewMouseMove;

                _listBox.PreviewTouchDown += ListBox_TouchDown;
                _listBox.PreviewTouchMove += ListBox_PreviewTouchMove;

                _listBox.DragEnter += ListBox_DragEnter;
                _listBox.DragLeave += ListBox_DragLeave;
                _listBox.DragOver += ListBox_DragOver;
            }

            #region Event Handling 处理事件

            /// <summary>
            /// Armed by any mouse press whose Source is the list box, or by a touch press not
            /// vetoed by BeginningToDrag; cleared in FinishDragOperation.
            /// </summary>
            private bool _isAllowDrag = false;

            /// <summary>
            /// Raised with the pressed element as sender; setting IsHandled to true on the
            /// arguments cancels the drag.
            /// </summary>
            public event EventHandler<BeginningDragEventArgs> BeginningToDrag;

            #region TouchEvent触控事件

            /// <summary>
            /// Asks BeginningToDrag at touch-down, so for touch the veto decision happens before
            /// any movement.
            /// </summary>
            private void ListBox_TouchDown(object sender, TouchEventArgs e)
            {
                if (e.Source == _listBox)
                {
                    var obj = new BeginningDragEventArgs();
                    BeginningToDrag?.Invoke(e.OriginalSource, obj);
                    // With no subscribers the arguments stay at their default, so IsHandled is
                    // false and the drag is allowed.
                    _isAllowDrag = !obj.IsHandled;
                    if (_isAllowDrag)
                    {
                        _ptMouseDown = e.TouchDevice.GetTouchPoint(_listBox).Position;
                        ListBoxItem draggedItem = FindVisualParent<ListBoxItem>(e.OriginalSource as UIElement);
                        // A touch outside any item sets the index to -1, which later stops the
                        // move handler before any container lookup.
                        if (draggedItem != null)
                        {
                            _selectedIndex = _listBox.ItemContainerGenerator.IndexFromContainer(draggedItem);
                        }
                        else
                        {
                            _selectedIndex = -1;
                        }
                        // Marked handled only when the drag was allowed.
                        e.Handled = true;
                    }
                }
            }

            /// <summary>
            /// Same threshold test as the mouse path; the veto was already applied at touch-down,
            /// so none is asked here.
            /// </summary>
            private void ListBox_PreviewTouchMove(object sender, TouchEventArgs e)
            {
                if (_isAllowDrag)
                {
                    Point mousePos = e.TouchDevice.GetTouchPoint(null).Position;
                    Vector diff = _ptMouseDown - mousePos;

                    double minHorizontalDragDistance = SystemParameters.MinimumHorizontalDragDistance;
                    double minVerticalDragDistance = SystemParameters.MinimumVerticalDragDistance;
                    if (Math.Abs(diff.X) > minHorizontalDragDistance || Math.Abs(diff.Y) > minVerticalDragDistance)
                    {
                        // Index -1 means the touch began outside any item, so movement is ignored.
                        if (_selectedIndex >= 0)
                        {
                            ListBoxItem draggedItem = GetListBoxItem(_selectedIndex);

                            if (draggedItem == null)
                            {
                                return;
                            }

                            AdornerLayer adornerLayer = InitializeAdornerLayer(draggedItem);
                            draggedItem.Opacity = 0.0;
                            //调用DragDrop并且传一个数据和DragDropEffects
                            _ptMouseDown = e.TouchDevice.GetTouchPoint(_listBox).Position;
                            // Blocks until the drop completes or is cancelled; the lines after it
                            // run once the drag is over.
                            DragDrop.DoDragDrop(_listBox, draggedItem.DataContext, DragDropEffects.Move);

                            FinishDragOperation(draggedItem, adornerLayer);
                            draggedItem.Opacity = 1.0;
                        }
                    }
                }
            }

            #endregion TouchEvent触控事件

            #region MouseEvent鼠标事件

            //按下鼠标左键时
            private void ListBox_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
            {
                // Unlike DragMgr, no element name is required: every press whose Source is the
                // list box arms the drag.
                if (e.Source == _listBox)
                {
                    _isAllowDrag = true;
                    _ptMouseDown = e.GetPosition(_listBox);

                    // Pressing between items or on the list box background has no ListBoxItem
                    // ancestor, which gives index -1.
                    ListBoxItem draggedItem = FindVisualParent<ListBoxItem>(e.OriginalSource as UIElement);

                    if (draggedItem != null)
                    {
                        _selectedIndex = _listBox.ItemContainerGenerator.IndexFromContainer(draggedItem);
                    }
                    else
                    {
                        _selectedIndex = -1;
                    }
                }
                else
                {
                    // Only the index is reset here; _isAllowDrag keeps its earlier value, but
                    // index -1 still stops the move handler before any drag starts.
                    _selectedIndex = -1;
                }
            }

            //移动鼠标时－－－－－－先判断是否有拖动鼠标的动作
            private void ListBox_PreviewMouseMove(object sender, MouseEventArgs e)
            {
                // For the mouse the veto is asked only after the threshold is crossed and a
                // container is found, so plain clicks never raise BeginningToDrag.
                if (_isAllowDrag)
                {
                    Point mousePos = e.GetPosition(null);

                    Vector diff = _ptMouseDown - mousePos;
                    double minHorizontalDragDistance = SystemParameters.MinimumHorizontalDragDistance;
                    double minVerticalDragDistance = SystemParameters.MinimumVerticalDragDistance;

                    if (e.LeftButton == MouseButtonState.Pressed)
                    {
                        if (Math.Abs(diff.X) > minHorizontalDragDistance || Math.Abs(diff.Y) > minVerticalDragDistance)
                        {
                            if (_selectedIndex >= 0)
                            {
                                ListBoxItem draggedItem = GetListBoxItem(_selectedIndex);

                                if (draggedItem == null)
                                {
                                    return;
                                }
                                // A veto leaves _isAllowDrag set, so each further move past the
                                // threshold while the button is held raises BeginningToDrag again.
                                var obj = new BeginningDragEventArgs();
                                BeginningToDrag?.Invoke(e.OriginalSource, obj);
                                if (!obj.IsHandled)
                                {
                                    AdornerLayer adornerLayer = InitializeAdornerLayer(draggedItem);
                                    //模拟半透明效果
                                    draggedItem.Opacity = 0.0;
                                    //调用DragDrop并且传一个数据和DragDropEffects
                                    _ptMouseDown = e.GetPosition(_listBox);
                                    DragDrop.DoDragDrop(_listBox, draggedItem.DataContext, DragDropEffects.Move);

                                    FinishDragOperation(draggedItem, adornerLayer);
                                    draggedItem.Opacity = 1.0;
                                }
                                else
                                {
                                    // Handling the move stops later handlers on the route from
                                    // processing the vetoed gesture.
                                    e.Handled = true;
                                }
                            }
                        }
                    }
                }
            }

            #endregion MouseEvent鼠标事件

            //拖拽进入点
            private void ListBox_DragEnter(object sender, DragEventArgs e)
            {
                // Shows the adorner again after repositioning it, as in DragMgr.
                if (_dragAdorner != null && _dragAdorner.Visibility != Visibility.Visible)
                {
                    UpdateDragAdornerLocation();
                    _dragAdorner.Visibility = Visibility.Visible;
                }
            }

            //拖拽离开点
            private void ListBox_DragLeave(object sender, DragEventArgs e)
            {
                // Hides the adorner only when the pointer has actually left the list box's
                // rendered content, not when it crosses child elements.
                if (!CheckIsMouseOver(_listBox))
                {
                    if (_dragAdorner != null)
                    {
                        _dragAdorner.Visibility = Visibility.Hidden;
                    }
                }
            }

            //拖拽移动
            private void ListBox_DragOver(object sender, DragEventArgs e)
            {
                // Keeps the adorner following the pointer while it moves over the list box.
                UpdateDragAdornerLocation();
            }

            #endregion Event Handling 处理事件

            #region Helper Functions 辅助函数

            #region AdornerDragItem添加装饰

            /// <summary>
            /// Same snapshot and adorner setup as DragMgr: the brush is rendered 10 units larger
            /// than the item in each direction and shown at 0.8 opacity.
            /// </summary>
            private AdornerLayer InitializeAdornerLayer(ListBoxItem itemToDrag)
            {
                Brush brush = CreateBitmapSourceFromVisual(itemToDrag.ActualWidth + 10, itemToDrag.ActualHeight + 10, itemToDrag, true);
                _dragAdorner = new DragAdorner(_listBox, itemToDrag.RenderSize, brush) { Opacity = 0.8 }; ;
                var layer = AdornerLayer.GetAdornerLayer(_listBox);
                layer.Add(_dragAdorner);
                return layer;
            }

            /// <summary>
            /// Removes the adorner from the layer and disarms the drag; the caller restores the
            /// item's opacity.
            /// </summary>
            private void FinishDragOperation(ListBoxItem draggedItem, AdornerLayer adornerLayer)
            {
                //调用Remove移除DragAdorner的实例
                if (adornerLayer != null && _dragAdorner != null)
                {
                    adornerLayer.Remove(_dragAdorner);
                    _dragAdorner = null;
                }
                _isAllowDrag = false;
            }

            /// <summary>
            /// Places the adorner at the pointer's travel since the anchor horizontally, and at the
            /// item's top plus the vertical travel; see the worked example in DragMgr.
            /// </summary>
            private void UpdateDragAdornerLocation()
            {
                if (_dragAdorner != null)
                {
                    Point position = MouseUtilities.GetMousePosition(_listBox);

                    double left = position.X - _ptMouseDown.X;

                    //让DragAdorner指向ListBoxItem
                    ListBoxItem draggedItem = GetListBoxItem(_selectedIndex);
                    if (draggedItem != null)
                    {
                        Point itemMousePosition = draggedItem.TranslatePoint(new Point(0, 0), _listBox);
                        double top = itemMousePosition.Y + position.Y - _ptMouseDown.Y;

                        //调用DragAdorner的SetOffset方法更新DragAdorner的位置
                        _dragAdorner.SetOffsets(left, top);
                    }
                }
            }

            /// <summary>
            /// Returns null while containers are still being generated or for index -1.
            /// </summary>
            private ListBoxItem GetListBoxItem(int index)
            {
                if (_listBox.ItemContainerGenerator.Status != GeneratorStatus.ContainersGenerated || index == -1)
                {
                    return null;
                }
                return _listBox.ItemContainerGenerator.ContainerFromIndex(index) as ListBoxItem;
            }

            //鼠标元素检查
            private bool CheckIsMouseOver(Visual target)
            {
                //得到目标控件大小
                Rect bounds = VisualTreeHelper.GetDescendantBounds(target);

                //获取当前窗口上的鼠标位置
                Point mousePos = MouseUtilities.GetMousePosition(target);

                //判断
                return bounds.Contains(mousePos);
            }

            //获取鼠标点击的控件对象
            private T FindVisualParent<T>(DependencyObject child) where T : DependencyObject
            {
                // Recursive upward search that skips the starting element itself and ends with
                // null at the root.
                var parentObject = VisualTreeHelper.GetParent(child);

                if (parentObject == null) return null;

                var parent = parentObject as T;
                if (parent != null)
                {
                    return parent;
                }
                else
                {
                    return FindVisualParent<T>(parentObject);
                }
            }

            //图像生成
            private Brush CreateBitmapSourceFromVisual(double width, double height,
                                        Visual visualToRender, bool undoTransformation)
            {
                // A null visual gives a null brush.
                if (visualToRender == null)
                {
                    return null;
                }

                //渲染视觉到渲染目标位图
                RenderTargetBitmap renderTarget = new RenderTargetBitmap((int)Math.Ceiling(width),
                    (int)Math.Ceiling(height), 96, 96, PixelFormats.Pbgra32);

                //撤消变换
                if (undoTransformation)
                {
                    // Drawing via a VisualBrush at the origin leaves out the item's position
                    // inside its parent.
                    DrawingVisual dv = new DrawingVisual();

                    using (DrawingContext dc = dv.RenderOpen())
                    {
                        VisualBrush vb = new VisualBrush(visualToRender);
                        dc.DrawRectangle(vb, null, new Rect(new Point(), new Size(width, height)));
                    }

                    renderTarget.Render(dv);
                }
                else
                {
                    renderTarget.Render(visualToRender);
                }

                // Make the brush.
                renderTarget.Freeze();
                // Wraps the frozen bitmap for use as the adorner's fill.
                ImageBrush brush = new ImageBrush();
                brush.ImageSource = renderTarget;

                return brush;
            }

            #endregion AdornerDragItem添加装饰

            #endregion Helper Functions 辅助函数

            #region IDisposable

            /// <summary>
            /// Removes every handler the constructor attached to the list box.
            /// </summary>
            public void Dispose()
            {
                _listBox.PreviewMouseLeftButtonDown -= ListBox_MouseLeftButtonDown;
                _listBox.PreviewMouseMove -= ListBox_PreviewMouseMove;

                _listBox.PreviewTouchDown -= ListBox_TouchDown;
                _listBox.PreviewTouchMove -= ListBox_PreviewTouchMove;

                _listBox.DragEnter -= ListBox_DragEnter;
                _listBox.DragLeave -= ListBox_DragLeave;
                _listBox.DragOver -= ListBox_DragOver;
            }

            #endregion IDisposable
        }

        /// <summary>
        /// 开始拖动事件
        /// </summary>
        public class BeginningDragEventArgs : EventArgs
        {
            /// <summary>
            /// Backing field for IsHandled; false until a BeginningToDrag subscriber sets it.
            /// </summary>
            bool IsHandle;
            /// <summary>
            /// True means the drag is cancelled; DragMgr2 reads it right after raising
            /// BeginningToDrag.
            /// </summary>
            public bool IsHandled { get => IsHandle; set => IsHandle = value; }
        }
    }
}
