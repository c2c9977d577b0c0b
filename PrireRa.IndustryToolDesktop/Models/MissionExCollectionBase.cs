/*
 * Provides the abstract base for a mission that is itself a list of MissionEx sub-missions and can
 * be shown on a GMap map. Its properties raise PropertyChanged only when a value actually changes.
 * Its events are raised only by derived classes through the protected Raise helpers. The
 * parameterless constructor enforces a naming rule that InstanceByFlightAction relies on: a type
 * named <action>MissionExCollection is created for a FlightActionBase whose Type is <action>.
 * Derived classes supply map display, copying, path merging and timing through the abstract
 * members, and build their markers with CreateMarker.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;

using GMap.NET;
using GMap.NET.WindowsPresentation;

using PrireRa.CommercialServices.Models;
using PrireRa.IndustryToolDesktop.Actions;
using System.Collections.ObjectModel;
using System.Windows.Data;
using System.Windows.Media.Animation;
using System.Windows.Media;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Models
{
	/// <summary>
	/// List&lt;T&gt; raises no change notifications of its own, so ChildrenChanged fires only when
	/// a derived class calls RaiseChildrenChangedEvent after editing the list.
	/// </summary>
	public abstract class MissionExCollectionBase : List<MissionEx>, IMissionOnMap, INotifyPropertyChanged
	{
        /// <summary>
        /// Static, so one flag is shared by every mission collection rather than kept per instance.
        /// </summary>
        private static bool _isForbinnedUIMoving;

		private bool _IsSelected;
		private bool _IsModified; //对应FlightParamInfo中的_IsModified。区别就是：_IsModified不能定制需要实现INotifyPropertyChanged接口
		private string _Index;
		/// <summary>
		/// New missions start at 20 until a caller or derived class sets another value.
		/// </summary>
		private float _Altitude = 20.0f;
		private FlightActionType _ActionType;
		private IndustryToolDesktop.Actions.MissionActionBase _Action;
		private UInt16 _Sequence;
		private MissionExStateType _StateType;
		private bool _IsWarning;
		private CopterModel _CopterModelBelongTo;

        /// <summary>
        /// 项目中所有的直接或间接子类使用了INotifyPropertyChanged接口，这样做的好处
        /// ①统一风格
        /// ②当某个属性改变时，可以去通知另一项与之关联的属性也进行改变，比如TakeOffMission的WayPoints影响到整个飞行时间，Return影响整个飞行时间
        /// </summary>
        public CopterModel CopterModelBelongTo
		{
            get { return _CopterModelBelongTo; }
            set { _CopterModelBelongTo = value; }
        }

        /// <summary>
        /// 这个属性不能定制，因为有些已经封装好的超类中直接使用了此属性（也为设定为虚属性），所以要是哪天需要修改这块的地方，请修改派生类上对应的属性，根类中此属性的值要把该属性的值传递到派生类中
        /// </summary>
        public bool IsSelected
        {
            get { return _IsSelected; }
            set 
            {
                if (_IsSelected!= value)
                {
                    _IsSelected = value;
                    RaisePropertyChanged("IsSelected");
                }
            }
        }
        /// <summary>
        /// 这个属性不能定制，因为有些已经封装好的超类中直接使用了此属性（也为设定为虚属性），所以要是哪天需要修改这块的地方，请修改派生类上对应的属性，根类中此属性的值要把该属性的值传递到派生类中
        /// </summary>
        public bool IsModified
        {
            get { return _IsModified; }
            set 
            {
                if (_IsModified != value)
                {
                    _IsModified = value;
                    RaisePropertyChanged("IsModified");
                }
            }
        }
        /// <summary>
        /// 这个属性不能定制，因为有些已经封装好的超类中直接使用了此属性（也为设定为虚属性），所以要是哪天需要修改这块的地方，请修改派生类上对应的属性，根类中此属性的值要把该属性的值传递到派生类中
        /// </summary>
        public string Index
        {
            get { return _Index; }
            set 
            {
                if (_Index!= value)
                {
                    _Index = value;
                    RaisePropertyChanged("Index");
                }
            }
        }
        /// <summary>
        /// 这个属性不能定制，因为有些已经封装好的超类中直接使用了此属性（也为设定为虚属性），所以要是哪天需要修改这块的地方，请修改派生类上对应的属性，根类中此属性的值要把该属性的值传递到派生类中
        /// 特别说明：对于TakeOff确认输入为float，否则回出现赋值过后的Altitude为0.99999或1.00001。对于子集任务，需要注意出现超范围的情况，比如TallestObjectH=1.02
        /// </summary>
        public float Altitude
        {
            get { return _Altitude; }
            set 
            {
                // The float comparison is exact, so any difference in value, however small, raises
                // the notification.
                if (_Altitude != value)
                {
                    _Altitude = value;
                    RaisePropertyChanged("Altitude");
                }
            }
        }
        /// <summary>
        /// 这个属性不能定制，因为有些已经封装好的超类中直接使用了此属性（也为设定为虚属性），所以要是哪天需要修改这块的地方，请修改派生类上对应的属性，根类中此属性的值要把该属性的值传递到派生类中
        /// </summary>
        public bool IsWarning
        {
            get
            {
                return _IsWarning;
            }
            set
            {
                if (_IsWarning != value)
                {
                    _IsWarning = value;
                    RaisePropertyChanged("IsWarning");
                }
            }
        }
        /// <summary>
        /// 这个属性不能定制，因为有些已经封装好的超类中直接使用了此属性（也为设定为虚属性），所以要是哪天需要修改这块的地方，请修改派生类上对应的属性，根类中此属性的值要把该属性的值传递到派生类中
        /// </summary>
        public FlightActionType ActionType
        {
            get { return _ActionType; }
            set 
            {
                if (_ActionType != value)
                {
                    _ActionType = value;
                    RaisePropertyChanged("ActionType");
                }
            }
        }
        /// <summary>
        /// 这个属性不能定制，因为有些已经封装好的超类中直接使用了此属性（也为设定为虚属性），所以要是哪天需要修改这块的地方，请修改派生类上对应的属性，根类中此属性的值要把该属性的值传递到派生类中
        /// </summary>
        public IndustryToolDesktop.Actions.MissionActionBase Action
        {
            get { return _Action; }
            // Unlike most other properties here, this setter, like CopterModelBelongTo's, raises
            // no PropertyChanged, so bindings to it do not refresh when it is reassigned.
            set { _Action = value; }
        }
        /// <summary>
        /// 这个属性不能定制，因为有些已经封装好的超类中直接使用了此属性（也为设定为虚属性），所以要是哪天需要修改这块的地方，请修改派生类上对应的属性，根类中此属性的值要把该属性的值传递到派生类中
        /// 向服务器发送(PrireRa.CommercialServices.Models.FlightActionBase)是的需要注意这一点。
        /// </summary>
        public UInt16 Sequence
        {
            get { return _Sequence; }
            set 
            {
                if (_Sequence!= value)
                {
                    _Sequence = value;
                    RaisePropertyChanged("Sequence");
                }
            } 
        }
        /// <summary>
        /// 这个属性不能定制，因为有些已经封装好的超类中直接使用了此属性（也为设定为虚属性），所以要是哪天需要修改这块的地方，请修改派生类上对应的属性，根类中此属性的值要把该属性的值传递到派生类中
        /// 值为StateType==MissionState.Memery//不需要监控位置变化
        /// </summary>
        public MissionExStateType StateType
        {
            get { return _StateType; }
            set 
            {
                if (_StateType!= value)
                {
                    _StateType = value;
                    RaisePropertyChanged("StateType");
                }
            } 
        }

        /// <summary>
        /// 禁止由于MissionEx.xaml之中没有配置好的或设置能导致的延迟有MissionExPanel.Merge()来交换数据的控件设置数据
        /// </summary>
        public static bool IsForbinnedUIMoving { get => _isForbinnedUIMoving; set => _isForbinnedUIMoving = value; }

        #region PropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region 构造函数
        public MissionExCollectionBase()
        {
            // GetType returns the runtime derived type, so the check applies to the concrete class
            // being built, not to this base.
            string typeName = this.GetType().Name;
            FlightActionType actionType;
            // Example: for a class named XMissionExCollection, removing "MissionExCollection"
            // leaves "X", and FlightActionType must have a member that parses from "X". A name not
            // ending in "Collection", or a leftover that does not parse, throws. The parsed value
            // itself is not kept.
            if (!typeName.EndsWith("Collection") || !Enum.TryParse(typeName.Replace("MissionExCollection", string.Empty), out actionType)) // 保证是.....Collectionbase，派生类都用Collection类
                throw new Exception("类的命名约束格式发生异常，将导致后面程序的一系列属性无法赋值。类名为：" + typeName + "。");
        }

        /// <summary>
        /// Chains to the parameterless constructor, so the naming check runs here too.
        /// </summary>
        public MissionExCollectionBase(IEnumerable<PointLatLng> areaPoints, float alt, bool bBuildCollectionAtOnce = true) : this()
        {
        }

        /// <summary>
        /// This overload does not chain to the parameterless constructor, so the naming check is
        /// not run when it is used.
        /// </summary>
        public MissionExCollectionBase(double lat, double lng, float alt)
        {
        }

        public virtual void Dispose()
        {
            // Removes any collection-synchronization registration WPF holds for this list, so
            // bindings stop using it.
            BindingOperations.DisableCollectionSynchronization(this);
        }

        #endregion

        public static IMissionOnMap InstanceByFlightAction(FlightActionBase flightAction)
        {
            // Example: a flight action whose Type is X resolves to
            // PrireRa.IndustryToolDesktop.Models.XMissionExCollection. Type.GetType without an
            // assembly name searches the calling assembly and mscorlib. If no such type is found
            // it returns null, and Activator.CreateInstance then throws. The target needs a public
            // parameterless constructor, which also runs the naming check.
            return Activator.CreateInstance(Type.GetType($"{typeof(MissionExCollectionBase).Namespace}.{flightAction.Type}MissionExCollection")) as IMissionOnMap;
        }

        /// <summary>
        /// 新建Marker并包涵一个内部的ListBox，作用是在中心点显示子任务
        /// </summary>
        /// <param name="position"></param>
        /// <returns></returns>
        protected GMapMarker CreateMarker(PointLatLng position, FrameworkElement markA = null)
        {//, int zIndex = -1等参数Marker此时不保存为字段，直接new，否则会引起Clone问题

            // A new marker is built on every call and not stored.
            ControlBarGMapMarker mark = new ControlBarGMapMarker(position) { ZIndex = 1 }; //因为IsTakeOffPoint的原因，保证ControlBarGMapMarke 显示在最上方

            if (markA == null)
            {
                // The Tag back-reference lets handlers on the visual find the marker that owns it.
                markA = new IndustryToolDesktop.Views.MarkOfPlacemark() { Tag = mark /*作用：当在mark事件下用userControl.GetParentMarker()函数*/};
            }
            else
            {
                markA.Tag = mark;
            }

            // Anchors the bottom centre of the shape on the map position. Example: a 30 by 40
            // shape gets offset (-15, -40). This needs Width and Height set explicitly, because an
            // unset FrameworkElement size is NaN.
            mark.Offset = new Point(-markA.Width / 2.0, -markA.Height);
            mark.Shape = markA;
            // Makes the marker the binding source for the shape's XAML.
            markA.DataContext = mark;
            return mark;
        }

        #region RaisePropertyChanged
        protected virtual void RaisePropertyChanged(string name)
        {
            // With no subscribers the event is null and nothing happens.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
        #endregion


        #region ChildrenChanged
        public event EventHandler<ChildrenChangedEventArgs> ChildrenChanged;

        /// <summary>
        /// Derived classes pass the removed and added sub-missions. isDesiredToRefreshWaylineRoute
        /// defaults to true, and callers pass false when no route redraw is wanted.
        /// </summary>
        protected virtual void RaiseChildrenChangedEvent(List<MissionEx> removedItems, List<MissionEx> addedItems, bool isDesiredToRefreshWaylineRoute = true)
        {
            ChildrenChanged?.Invoke(this, new ChildrenChangedEventArgs()
            {
                RemovedItems = removedItems,
                AddedItems = addedItems,
                IsDesiredToRefreshWaylineRoute = isDesiredToRefreshWaylineRoute
            });
        }
        public class ChildrenChangedEventArgs : EventArgs
        {
            public List<MissionEx> RemovedItems { get; set; }
            public List<MissionEx> AddedItems { get; set; }

            /// <summary>
            /// 处理完后，记得刷新航线
            /// </summary>
            public bool IsDesiredToRefreshWaylineRoute { get; set; }

        }
        #endregion
        #region 任意UIElement的属性 MouseOrTouchDownByUIElement 触摸的事件可以等同于鼠标  (ViewModelLocator以颜色反向计算出MissionEx)
        public event EventHandler MouseOrTouchDownByUIElement;

        protected void RaiseMouseOrTouchDownByUIElement()
        {
            // Reports the collection itself as the sender, unlike the overload below, which
            // forwards the element that was touched.
            MouseOrTouchDownByUIElement?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void RaiseMouseOrTouchDownByUIElement(object sender, System.Windows.RoutedEventArgs e)
        {
            // Senders that are not FrameworkElements are ignored, so the event is not raised for
            // them.
            if (sender is System.Windows.FrameworkElement)
            {
                MouseOrTouchDownByUIElement?.Invoke(sender, e);
            }
        }

        #endregion

        #region SubMissionCountChanging
        public event EventHandler<SubMissionCountChangingEventArgs> SubMissionCountChanging;

        /// <summary>
        /// This type does not derive from EventArgs. Because the same instance is passed to every
        /// handler, a handler can set Handled and the raiser can read it after the call returns.
        /// </summary>
        public class SubMissionCountChangingEventArgs
        {
            public int NewCount { get; set; }
            public bool Handled { get; set; }
        }
        /// <summary>
        /// 参数为新集合的数量
        /// </summary>
        /// <param name="e"></param>
        protected void RaiseSubMissionCountChanging(SubMissionCountChangingEventArgs e)
        {
            // Subscribers run synchronously here, before the caller continues, so the caller can
            // inspect e.Handled afterwards.
            SubMissionCountChanging?.Invoke(this, e);
        } 
        #endregion

        #region AddAttachElementsToMap
        /// <summary>
        /// 进入New时显示状态AddDesignMissionMarker，最基本的任务方式
        /// 从XETA文件中加载对象时调用
        /// </summary>
        /// <param name="map"></param>
        /// <param name="isSimpleToShow">是否用简单方式添加，即直接添加UIElement而不需要特效</param>
        public abstract void AddAttachElementsToMap(GMapControl map, bool isSimpleToShow);

        /// <summary>
        /// 临时用，实际进程需要和SimpleToShow合并
        /// </summary>
        /// <param name="map"></param>
        /// <param name="isSimpleToShow"></param>
        public abstract void RemoveAttachElementsFromMap(GMapControl map, bool isSimpleToShow);

        #endregion
        #region CopyAsNewInstance 此函数主要用于New派生类对象后根据已知参数进行部分特定属性赋值
        /// <summary>
        /// Returns a fresh derived instance for the caller to fill in with specific property
        /// values.
        /// </summary>
        public abstract MissionExCollectionBase CopyAsNewInstance();

        #endregion
        #region OnMergeingPath 

        /// <summary>
        /// Returns the path segments that this mission contributes to a merged route drawn on the
        /// map, positioned relative to offsetSrc.
        /// </summary>
        public abstract IEnumerable<PathSegment> OnMergeingPath(GMapControl map, System.Windows.Point offsetSrc);
        #endregion
        #region ReCalStetch 物理小球速度> 前进速度>最大速度 <最大速度  1.5或1.1或2  (但不改变用户在航线的飞行时间)+一个为0的系数可以调整进入点带来变化，例如课件的最后在上天的防火钟时间  

        /// <summary>
        /// stretch and seconds are passed by ref, so an implementation can read the running values
        /// and write adjusted ones back to the caller.
        /// </summary>
        public abstract void ReCalStetch(FlightParamInfo info, ref double stretch, ref double seconds);
        #endregion

        #region  ChangeAttachedUIElementVisibleState
        /// <summary>
        /// Implementations show or hide the UI elements they attached to the map.
        /// </summary>
        public abstract void ChangeAttachedUIElementVisibleState(bool isVisibled);
		#endregion
	}
}
