/*
 * Borderless transparent window that builds its own two-row layout in code. The top row is an
 * auto-height header bound to the window Title. The bottom row is a translucent area holding
 * whatever is assigned to the hiding Content property, whose callback forwards the value to an
 * inner ContentControl while base.Content keeps the root grid.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Effects;
using System.Windows.Media;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// 三级弹窗的样式
    /// </summary>
    public class WinCommon3 : Window
    {
        /// <summary>
        /// Inner host for the caller's content. It is created in the constructor, so the Content
        /// callback can rely on it being set.
        /// </summary>
        readonly ContentControl _contentControl;

        /// <summary>
        /// 当前窗体中堆叠的东西
        /// </summary>
        public static readonly DependencyProperty ContentProperty =
            DependencyProperty.Register("Content",
                typeof(object),
                typeof(WinCommon3),
                new PropertyMetadata(null,
                    (s, e) =>
                    {
                        var win = s as WinCommon3;
                        if (win != null)
                        {
                            var newContent = e.NewValue;
                            win._contentControl.Content = newContent;
                        }
                    }));

        public object Content
        {
            get { return GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }

        public WinCommon3()
        {
            // WindowStyle must already be None when AllowsTransparency is set to true, otherwise
            // WPF throws.
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            AllowsTransparency = true;
            Background = Brushes.Transparent;

            var rootGrid = new Grid();
            rootGrid.RowDefinitions.Add(new RowDefinition());
            rootGrid.RowDefinitions.Add(new RowDefinition());
            base.Content = rootGrid;

            rootGrid.RowDefinitions[0].Height = GridLength.Auto;
            rootGrid.RowDefinitions[1].Height = new GridLength(1, GridUnitType.Star);

            var header = new HeaderForWinCommon3();
            Grid.SetRow(header, 0);
            rootGrid.Children.Add(header);
            // The header follows later Title changes as well, not only the value present at
            // construction.
            var binding = new Binding("Title") { Source = this };
            header.SetBinding(HeaderForWinCommon3.TitleProperty,binding);

            // 堆叠内容
            _contentControl = new ContentControl();
            // If the brush resource is not found, the cast yields null and this area has no
            // background.
            var centerBorder = new Border()
            {
                Background = Application.Current.TryFindResource("BrushGray_0_X_85") as SolidColorBrush,
                Child = _contentControl,
                Opacity = 0.98
            };
            Grid.SetRow(centerBorder, 1);
            rootGrid.Children.Add(centerBorder);
        }
    }
}
