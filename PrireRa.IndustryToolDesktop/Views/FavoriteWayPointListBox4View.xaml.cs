/*
 * Code-behind for a list view that exposes an integer ListBoxIndex dependency property. Whenever
 * the bound index changes, the property callback scrolls the inner ListBox so that the item at
 * that index becomes visible.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// FavoriteWayPointListView4.xaml 的交互逻辑
    /// </summary>
    public partial class FavoriteWayPointListView4 : UserControl
    {
        /// <summary>
        /// The callback runs only when the value actually changes, so the default of 0 by itself
        /// never scrolls anything.
        /// </summary>
        public static readonly DependencyProperty ListBoxIndexProperty = DependencyProperty.Register(nameof(ListBoxIndex), typeof(int), typeof(FavoriteWayPointListView4),
            new PropertyMetadata(0, (s, e) =>
            {

                FavoriteWayPointListView4 control = s as FavoriteWayPointListView4;

                // Negative values are clamped to the first item, so an index of -1 scrolls to item
                // 0.
                int index = (int)e.NewValue > -1 ? (int)e.NewValue : 0;

                // An index past the end is ignored, and an empty list never scrolls.
                if (control.ListBox.Items.Count > index)
                {
                    var item = control.ListBox.Items[index];
                    control.ListBox.ScrollIntoView(item);
                }
            }));

        public int ListBoxIndex
        {
            get => (int)GetValue(ListBoxIndexProperty);
            set => SetValue(ListBoxIndexProperty, value);
        }

        public FavoriteWayPointListView4()
        {
            InitializeComponent();
        }
    }
}
