/*
 * Borderless transparent window drawn in code as a rounded, shadowed card that can be dragged by
 * its background and hosts caller content. Assigning Content goes through the hiding dependency
 * property. Its callback places the value in an inner ContentControl on the second row of a grid
 * layered over the card, while base.Content stays the root grid. The drag handler is attached in
 * the constructor and detached when closing begins.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using System.ComponentModel;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using PrireRa.CommercialServices.Models;
using System.Windows.Input;
using PrireRa.IndustryToolDesktop.Helpers;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// 三级窗口的样式
    /// </summary>
    public class WinCommon4 : Window
    {
        readonly ContentControl _contentControl;

        /// <summary>
        /// 当前窗体中堆叠的东西
        /// </summary>
        public static readonly DependencyProperty ContentProperty =
            DependencyProperty.Register("Content",
                typeof(object),
                typeof(WinCommon4),
                new PropertyMetadata(null,
                    (s, e) =>
                    {
                        var win = s as WinCommon4;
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

        public WinCommon4()
        {
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            AllowsTransparency = true;
            Background = Brushes.Transparent;
            UseLayoutRounding = true;

            // A Transparent brush, unlike no background at all, makes empty areas hit-testable, so
            // the mouse-down used for dragging reaches this grid.
            var rootGrid = new Grid() { Background = Brushes.Transparent };
            rootGrid.MouseLeftButtonDown += RootGrid_MouseLeftButtonDown;
            Closing += WinCommon4_Closing;
            base.Content = rootGrid;

            // The shadow has zero depth, so it spreads evenly on all sides within the 15-unit
            // margin reserved for it.
            var border = new Border
            {
                Background = Application.Current.TryFindResource("BrushGray_0_X_85") as SolidColorBrush,
                BorderThickness = new Thickness(1),
                CornerRadius = new CornerRadius(3),
                BorderBrush = Application.Current.TryFindResource("BrushGray_100_A_30") as SolidColorBrush,
                Effect = new DropShadowEffect()
                {
                    Color = new Color { R = 0, G = 0, B = 0 },
                    BlurRadius = 20,
                    ShadowDepth = 0,
                    Opacity = 0.2,
                },
                Margin = new Thickness(15), // 阴影空间
            };
            rootGrid.Children.Add(border);

            // 17 = the card's 15 margin + its 1 border thickness + 1 more inside the border. The
            // first row is auto-sized but holds nothing, so the content fills the area.
            var contentGrid = new Grid() { Margin = new Thickness(17) }; // 边框margin+自身margin形成content的空间
            contentGrid.RowDefinitions.Add(new RowDefinition());
            contentGrid.RowDefinitions.Add(new RowDefinition());
            contentGrid.RowDefinitions[0].Height = GridLength.Auto;
            contentGrid.RowDefinitions[1].Height = new GridLength(1, GridUnitType.Star);
            rootGrid.Children.Add(contentGrid);

            // 堆叠内容
            _contentControl = new ContentControl();
            Grid.SetRow(_contentControl, 1);
            contentGrid.Children.Add(_contentControl);
        }

        /// <summary>
        /// Detaches the drag and closing handlers once closing begins. base.Content is still the
        /// root grid built in the constructor.
        /// </summary>
        private void WinCommon4_Closing(object sender, CancelEventArgs e)
        {
            var rootGrid = base.Content as FrameworkElement;
            rootGrid.MouseLeftButtonDown -= RootGrid_MouseLeftButtonDown;
            Closing -= WinCommon4_Closing;
        }

        private void RootGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws if the left button is no longer down. The exception is swallowed, so
            // a failed drag simply does nothing.
            try
            {
                DragMove();
            }
            catch (Exception)
            {
                // 拖拽卡顿时抛异常。
            }
        }

    }
}
