using System.Windows;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// 虚拟摇杆移动: 方向与前进通道值(1500 居中)
    /// </summary>
    public class ControlMovedEventArgs : RoutedEventArgs
    {
        public ushort Steering { get; set; }

        public ushort Advance { get; set; }
    }

    /// <summary>
    /// 虚拟摇杆按下或松开(鼠标或触摸)
    /// </summary>
    public class ControlMouseDownOrUpEventArgs : RoutedEventArgs
    {
        public bool IsMouseOrTouchDown { get; set; }
    }
}
