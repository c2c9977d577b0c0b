/*
 * Converts a WPF SolidColorBrush's color to a System.Drawing.Color by copying its alpha, red,
 * green and blue channels.
 */
using System.Windows.Media;
using SystemDrawing = System.Drawing;

namespace PrireRa.IndustryToolDesktop.Helpers
{
    /// <summary>
    /// 转换SolidColorBrush（WPF控件中的画刷）为System.Drawing.Color（Winform和GMapCore使用的颜色格式）
    /// 由于直接使用SolidColorBrush的Drawing属性会有效率问题，相应代码从System.Drawing复制到此
    /// </summary>
    public static class SolidColorBrushToSystemDrawingColor
    {
        public static SystemDrawing.Color ToWinFromColor(this SolidColorBrush brush)
        { 
            // Each channel is a byte widened to int, so the values always stay within FromArgb's
            // 0–255 range.
            return SystemDrawing.Color.FromArgb((int)brush.Color.A, (int)brush.Color.R, (int)brush.Color.G, (int)brush.Color.B);
        }
    }
}
