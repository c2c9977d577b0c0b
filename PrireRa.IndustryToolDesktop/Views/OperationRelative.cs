/*
 * Describes where a target window sits relative to a parent relation, and moves that window when
 * the parent changes between stretched and shrunk. Each instance listens on the default MVVM Light
 * messenger from construction. A message is acted on only when TargetWin is set and the message
 * carries the same object as ParentRelative. The new Left or Top is then computed from this
 * instance's StretchLocation and the parent's StretchSize, chosen by Aligment and by the parent's
 * IsStretch.
 */
using PrireRa.IndustryToolDesktop.ViewModel;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using System.Windows;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// 操作视图拉伸关系，用于指定该视图与某个已经缩小/放大的视图的位置关系
    /// 比如 在右下有一个已经缩小的视图，此时要去打开另外一个视图，我们一般会有
    /// 希望打开的视图出现在缩小视图的右上方，这样方便操作。
    /// </summary>
    public class OperationRelative : ObservableObject
    {
        /// <summary>
        /// 目标视图
        /// </summary>
        public Window TargetWin { get; set; }

        /// <summary>
        /// 指定的参考视图
        /// </summary>
        public Window SwitchWin { get; set; }

        /// <summary>
        /// 切换器
        /// </summary>
        public FrameworkElement Switcher { get; set; }

        /// <summary>
        /// 拉伸视图大小
        /// </summary>
        public Size StretchSize { get; set; }

        /// <summary>
        /// 拉伸视图位置
        /// </summary>
        public Point StretchLocation { get; set; }

        /// <summary>
        /// 切换视图对齐方式
        /// </summary>
        public SwitchWinAligment Aligment { get; set; }

        /// <summary>
        /// 是否处于拉伸状态
        /// </summary>
        public bool  IsStretch { get; set; }

        /// <summary>
        /// 切换视图偏移量
        /// </summary>
        public double OffsetForSwitchWin { get; set; }

        /// <summary>
        /// 父级相对配置
        /// </summary>
        public OperationRelative  ParentRelative { get; set; }

        public OperationRelative()
        {
            // A new relation starts stretched, so a child relation reading this one's IsStretch
            // sees true until it is set false.
            this.IsStretch = true;
            Messenger.Default.Register<OperationRelativeChangedMvvmMsg>(this, OnParentRelativeChanged);
        }

        /// <summary>
        /// 关联窗口变化
        /// </summary>
        /// <param name="msg"></param>
        private void OnParentRelativeChanged( OperationRelativeChangedMvvmMsg msg)
        {
            if (this.TargetWin == null) return;

            // This is a reference comparison, so only relations whose parent is the changed
            // relation reposition their windows.
            if (msg.Relative != ParentRelative) return;

            if (msg.Relative.IsStretch)
            {
                // The switch has no default, so any other Aligment value leaves the window where
                // it is.
                switch (Aligment)
                {
                    case SwitchWinAligment.Left:
                        TargetWin.Left = this.StretchLocation.X;
                        break;
                    case SwitchWinAligment.Right:
                        TargetWin.Left = this.StretchLocation.X;
                        break;
                    case SwitchWinAligment.Top:
                        // Top alignment places the target below the stretched parent: a Y of 100
                        // and a parent height of 300 give Top 400.
                        TargetWin.Top = this.StretchLocation.Y + msg.Relative.StretchSize.Height; 
                        break;
                }
            }
            else
            {
                switch (Aligment)
                {
                    case SwitchWinAligment.Left:
                        // A shrunk parent with Left alignment moves the target left by the
                        // parent's width: an X of 500 and a width of 200 give Left 300.
                        TargetWin.Left = this.StretchLocation.X - msg.Relative.StretchSize.Width; 
                        break;
                    case SwitchWinAligment.Right:
                        // Right alignment adds the parent's width instead: an X of 500 and a width
                        // of 200 give Left 700.
                        TargetWin.Left = this.StretchLocation.X + msg.Relative.StretchSize.Width; 
                        break;
                    case SwitchWinAligment.Top:
                        // With the parent shrunk, Top alignment returns the target to its own
                        // stored Y, without the parent's height.
                        TargetWin.Top = this.StretchLocation.Y ;
                        break;
                }
            }
        }
    }
}
