/*
 * Keeps a bindable SelectedItem property and a TreeView's selection in step in both directions.
 * Attaching subscribes to the tree's SelectedItemChanged, which copies every new selection into
 * SelectedItem, and detaching removes that subscription. Setting SelectedItem from outside marks
 * the matching container as selected, either directly when the value is a TreeViewItem or by
 * searching the tree recursively for the container that holds the data item.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace PrireRa.IndustryToolDesktop.Helpers
{
    public class BindableSelectedItemBehavior : Behavior<TreeView>
    {
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register(
            "SelectedItem", typeof(object), typeof(BindableSelectedItemBehavior),
            new UIPropertyMetadata(null, OnSelectedItemChanged));

        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }

        private static void OnSelectedItemChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var item = sender as BindableSelectedItemBehavior;
            // A TreeViewItem value is already a container, so it is selected without any search.
            if (e.NewValue is TreeViewItem)
            {
                (e.NewValue as TreeViewItem).SetValue(TreeViewItem.IsSelectedProperty, true);
            }
            else
            {
                // A null value is ignored, so clearing SelectedItem does not clear the tree's
                // selection.
                if (e.NewValue != null)
                {
                    var v = e.NewValue;
                    var tvi = FindTreeViewItem(item.AssociatedObject, v);
                    if (tvi != null)
                    {
                        tvi.SetValue(TreeViewItem.IsSelectedProperty, true);
                    }
                }
            }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.SelectedItemChanged += OnTreeViewSelectedItemChanged;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            if (AssociatedObject != null)
                AssociatedObject.SelectedItemChanged -= OnTreeViewSelectedItemChanged;
        }

        private void OnTreeViewSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Writing the property re-enters OnSelectedItemChanged, which looks the item up again
            // and sets IsSelected on a container that is already selected.
            SelectedItem = e.NewValue;
        }

        private static TreeViewItem FindTreeViewItem(ItemsControl item, object data)
        {
            TreeViewItem found = null;
            var isExpanded = false;
            if (item is TreeViewItem)
            {
                var tvi = item as TreeViewItem;
                isExpanded = tvi.IsExpanded;
                // A collapsed node is expanded and laid out so its ItemContainerGenerator creates
                // child containers; otherwise ContainerFromIndex returns null for them and the
                // branch cannot be searched.
                if (!tvi.IsExpanded)
                {
                    tvi.SetValue(TreeViewItem.IsExpandedProperty, true);
                    tvi.UpdateLayout();
                }
            }
            for (var i = 0; i < item.Items.Count; i++)
            {
                var si = (TreeViewItem)item.ItemContainerGenerator.ContainerFromIndex(i);
                // Children that still have no generated container are skipped, so an item in such
                // a branch is not found.
                if (si == null) continue;
                // Matching is by reference, because both operands are typed object.
                if (item.Items[i] == data)
                {
                    found = si;
                    break;
                }

                // Leaf containers are not searched further.
                if (si.Items.Count <= 0) continue;
                found = FindTreeViewItem(si, data);
                if (found != null) break;
            }
            if (found == null)
            {
                if (item.ItemContainerGenerator.ContainerFromItem(data) is TreeViewItem tvi)
                {
                    tvi.SetValue(TreeViewItem.IsExpandedProperty, isExpanded);
                    tvi.UpdateLayout();
                }
            }
            return found;
        }
    }
}
