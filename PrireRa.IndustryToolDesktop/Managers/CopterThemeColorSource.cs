using System.Windows.Media;

namespace PrireRa.IndustryToolDesktop.Managers
{
    /// <summary>
    /// 飞行器主题色：依次分配给每架飞行器（地图标记、航线等），用完后从头循环
    /// </summary>
    public class CopterThemeColorSource
    {
        private static readonly Color[] Colors =
        {
            Color.FromRgb(0x1E, 0x90, 0xFF), Color.FromRgb(0xFF, 0x8C, 0x00), Color.FromRgb(0x32, 0xCD, 0x32),
            Color.FromRgb(0xDC, 0x14, 0x3C), Color.FromRgb(0x94, 0x00, 0xD3), Color.FromRgb(0x00, 0xCE, 0xD1),
            Color.FromRgb(0xFF, 0xD7, 0x00), Color.FromRgb(0xFF, 0x69, 0xB4),
        };

        private readonly object _lock = new object();
        private int _next;

        public Brush GetNext()
        {
            lock (_lock)
            {
                var brush = new SolidColorBrush(Colors[_next]);
                brush.Freeze();
                _next = (_next + 1) % Colors.Length;
                return brush;
            }
        }
    }
}
