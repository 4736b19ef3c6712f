/*
 * Lets a TreeView's selection be used in data binding by attaching a behavior that exposes a
 * SelectedItem dependency property. When the tree's selection changes, the new item is copied into
 * that property. When the property is set from outside, the tree item is marked selected only if
 * the value is a TreeViewItem.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Xaml.Behaviors;
using TreeView = System.Windows.Controls.TreeView;

namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor
{
    internal class BindableSelectedItemBehavior : Behavior<TreeView>
    {
        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register("SelectedItem", typeof(object),
            typeof(BindableSelectedItemBehavior), new UIPropertyMetadata(null, OnSelectedItemChanged));

        /// <summary>
        /// Values that are not TreeViewItem containers, including plain data objects and null,
        /// leave the tree's selection unchanged.
        /// </summary>
        private static void OnSelectedItemChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var item = e.NewValue as TreeViewItem;
            if (item != null)
            {
                item.SetValue(TreeViewItem.IsSelectedProperty, true);
            }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            // The handler is wired to the attached tree here and removed in OnDetaching, so the
            // tree holds no handler once the behavior is detached.
            AssociatedObject.SelectedItemChanged += OnTreeViewSelectedItemChanged;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            if (AssociatedObject != null)
            {
                AssociatedObject.SelectedItemChanged -= OnTreeViewSelectedItemChanged;
            }
        }

        private void OnTreeViewSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            SelectedItem = e.NewValue;
        }
    }
}
