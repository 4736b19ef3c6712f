/*
 * A WPF DataGrid whose columns are generated from a bindable collection of DisplayMember items,
 * with the current sort and the column widths exposed as bindable properties. Each dependency
 * property's static callback forwards to an instance handler that moves collection-change
 * subscriptions from the old collection to the new one. Sorting is kept as sort descriptions on
 * the item view: a header click marks one DisplayMember and sets SortingDisplayMember, and changes
 * to members, the sorting member or the items source rebuild the descriptions and then the column
 * sort arrows from them. Widths are copied to columns by position.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using System;
using System.Collections.ObjectModel;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;

using PriraTor.Connectors.Microsoft.OneDrive.UI.WPF.ViewModels;

using WinForms = System.Windows.Forms;

namespace PriraTor.Connectors.Microsoft.OneDrive.UI.WPF.Controls
{
    public class SortableDataGrid : DataGrid
    {
        public static readonly DependencyProperty DisplayMembersProperty = DependencyProperty.Register(
            "DisplayMembers",
            typeof(ObservableCollection<DisplayMember>),
            typeof(SortableDataGrid),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.None, OnDisplayMembersPropertyChanged)
        );

        /// <summary>
        /// Two-way by default, so the member chosen in OnSorting is written back to the bound
        /// source.
        /// </summary>
        public static readonly DependencyProperty SortingDisplayMemberProperty = DependencyProperty.Register(
            "SortingDisplayMember",
            typeof(DisplayMember),
            typeof(SortableDataGrid),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSortingDisplayMemberPropertyChanged)
        );

        public static readonly DependencyProperty ColumnWidthsProperty = DependencyProperty.Register(
            "ColumnWidths",
            typeof(ObservableCollection<DataGridLength>),
            typeof(SortableDataGrid),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnColumnWidthsPropertyChanged)
        );

        public ObservableCollection<DisplayMember> DisplayMembers
        {
            get => (ObservableCollection<DisplayMember>)GetValue(DisplayMembersProperty);
            set => SetValue(DisplayMembersProperty, value);
        }

        public DisplayMember SortingDisplayMember
        {
            get => (DisplayMember)GetValue(SortingDisplayMemberProperty);
            set => SetValue(SortingDisplayMemberProperty, value);
        }

        public ObservableCollection<DataGridLength> ColumnWidths
        {
            get => (ObservableCollection<DataGridLength>)GetValue(ColumnWidthsProperty);
            set => SetValue(ColumnWidthsProperty, value);
        }

        public SortableDataGrid()
        {
        }

        private void OnDisplayMembersChanged(ObservableCollection<DisplayMember> old_value, ObservableCollection<DisplayMember> new_value)
        {
            // Unhooking the old collection stops edits to a collection no longer shown from
            // altering this grid's columns.
            if (old_value != null)
            {
                old_value.CollectionChanged -= DisplayMembersCollectionChanged;
            }

            if (new_value != null)
            {
                // A new collection replaces all columns; a null one leaves the existing columns as
                // they are.
                Columns.Clear();
                if (DisplayMembers == null)
                {
                    return;
                }

                foreach (var display_member in DisplayMembers)
                {
                    // Columns made here start at equal star width; ColumnWidths reaches them only
                    // when ColumnWidths or ItemsSource changes.
                    Columns.Add(ConvertColumn(display_member));
                }

                var collection = Items;
                if (collection != null)
                {
                    ApplyBoundDisplayMembersToCollection(collection);
                    UpdateColumnSortDirections(collection);
                }

                new_value.CollectionChanged += DisplayMembersCollectionChanged;
            }
        }

        private void OnSortingDisplayMemberChanged(DisplayMember old_value, DisplayMember new_value)
        {
            // Setting the member to null leaves the view's current sort descriptions in place.
            if (new_value != null)
            {
                var collection = Items;
                if (collection != null)
                {
                    ApplyBoundDisplayMembersToCollection(collection);
                    UpdateColumnSortDirections(collection);
                }
            }
        }

        private void OnColumnWidthsChanged(ObservableCollection<DataGridLength> old_value, ObservableCollection<DataGridLength> new_value)
        {
            if (old_value != null)
            {
                old_value.CollectionChanged -= ColumnWidthsCollectionChanged;
            }

            if (new_value != null)
            {
                // Widths are applied at once, then again on each change inside the collection.
                new_value.CollectionChanged += ColumnWidthsCollectionChanged;
                UpdateColumnWidths();
            }
        }

        /// <summary>
        /// If display members collection changes, then we need to notify this class to generate columns etc
        /// </summary>
        private void DisplayMembersCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var grid = this;
            if (grid != null)
            {
                // Keeps Columns in step with DisplayMembers index for index; added members are
                // appended, so this holds when items are added at the end.
                if (e.Action == NotifyCollectionChangedAction.Reset)
                {
                    grid.Columns.Clear();
                    foreach (DisplayMember item in DisplayMembers)
                    {
                        grid.Columns.Add(ConvertColumn(item));
                    }
                }
                else if (e.Action == NotifyCollectionChangedAction.Add)
                {
                    foreach (DisplayMember item in e.NewItems)
                    {
                        grid.Columns.Add(ConvertColumn(item));
                    }
                }
                else if (e.Action == NotifyCollectionChangedAction.Move)
                {
                    grid.Columns.Move(e.OldStartingIndex, e.NewStartingIndex);
                }
                else if (e.Action == NotifyCollectionChangedAction.Remove)
                {
                    // The column at OldStartingIndex is removed once per removed item, and each
                    // removal shifts the next column into that index: removing two members from
                    // index 1 of A,B,C,D leaves A,D.
                    foreach (DisplayMember item in e.OldItems)
                    {
                        grid.Columns.RemoveAt(e.OldStartingIndex);
                    }
                }
                else if (e.Action == NotifyCollectionChangedAction.Replace)
                {
                    // Only the first replacement item is used, which covers a single indexed set.
                    grid.Columns[e.NewStartingIndex] = ConvertColumn(e.NewItems[0] as DisplayMember);
                }
            }

            // Any change may add or remove the sorted column, so sort descriptions and arrows are
            // rebuilt afterwards.
            var collection = Items;
            if (collection != null)
            {
                ApplyBoundDisplayMembersToCollection(collection);
                UpdateColumnSortDirections(collection);
            }
        }

        /// <summary>
        /// If column width values change, then we need to notify this class
        /// </summary>
        private void ColumnWidthsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateColumnWidths();
        }

        /// <summary>
        /// DependencyProperty metadata needs a static callback; each one casts the sender and
        /// forwards old and new values, with a value of the wrong type arriving as null.
        /// </summary>
        private static void OnDisplayMembersPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var grid = d as SortableDataGrid;
            if (grid != null)
            {
                grid.OnDisplayMembersChanged(e.OldValue as ObservableCollection<DisplayMember>, e.NewValue as ObservableCollection<DisplayMember>);
            }
        }

        private static void OnSortingDisplayMemberPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var grid = d as SortableDataGrid;
            if (grid != null)
            {
                grid.OnSortingDisplayMemberChanged(e.OldValue as DisplayMember, e.NewValue as DisplayMember);
            }
        }

        private static void OnColumnWidthsPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var grid = d as SortableDataGrid;
            if (grid != null)
            {
                grid.OnColumnWidthsChanged(e.OldValue as ObservableCollection<DataGridLength>, e.NewValue as ObservableCollection<DataGridLength>);
            }
        }

        /// <summary>
        /// Sort descriptions live on the source's default view, so they are re-applied whenever the
        /// source is swapped, whatever the type of the view. A null source gives a null view and is
        /// skipped.
        /// </summary>
        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);

            var collection = CollectionViewSource.GetDefaultView(newValue);
            if (collection != null)
            {
                ApplyBoundDisplayMembersToCollection(collection);
                UpdateColumnSortDirections(collection);
                UpdateColumnWidths();
            }
        }

        protected override void OnSorting(DataGridSortingEventArgs eventArgs)
        {
            base.OnSorting(eventArgs);
            eventArgs.Handled = true;

            // The direction is read from the column after the base call and turned into a
            // SortOrder; a null direction gives None.
            WinForms.SortOrder sort_order = ConvertSortOrder(eventArgs.Column.SortDirection);
            // Members are matched by the column's SortMemberPath, or by its header when that path
            // is null.
            object name = eventArgs.Column.SortMemberPath ?? eventArgs.Column.Header;

            foreach (var display_member in DisplayMembers)
            {
                // All members are reset first so at most one member carries a sort order.
                display_member.SortOrder = WinForms.SortOrder.None;
            }

            var match = DisplayMembers.FirstOrDefault(x => Equals(x.Name, name));
            if (match != null)
            {
                match.SortOrder = sort_order;
                // When this differs from the current value, the property callback rebuilds the
                // sort descriptions on Items and the column arrows.
                SortingDisplayMember = match;
            }
        }

        private void UpdateColumnSortDirections(ICollectionView collection)
        {
            // Only the last sort description drives the arrows; a default SortDescription, which
            // is what an empty list yields, clears every column's arrow.
            var sort_description = collection.SortDescriptions.LastOrDefault();
            if (sort_description == default(SortDescription))
            {
                foreach (var column in Columns)
                {
                    column.SortDirection = null;
                }
            }
            else
            {
                foreach (var column in Columns)
                {
                    // The description's PropertyName comes from DisplayMember.Name in
                    // ApplyBoundDisplayMembersToCollection.
                    if (column.SortMemberPath == sort_description.PropertyName)
                    {
                        column.SortDirection = sort_description.Direction;
                    }
                    else
                    {
                        column.SortDirection = null;
                    }
                }
            }
        }

        private void UpdateColumnWidths()
        {
            var values = ColumnWidths;
            if (values != null)
            {
                int index = 0;
                foreach (DataGridColumn column in Columns)
                {
                    // Widths are paired by position: with three columns and two widths the third
                    // column gets a default DataGridLength, and widths beyond the column count are
                    // ignored.
                    column.Width = values.ElementAtOrDefault(index);
                    index += 1;
                }
            }
        }

        private void ApplyBoundDisplayMembersToCollection(ICollectionView collection)
        {
            // At most one description is kept: the sorting member's Name with its order. A None
            // order or no sorting member leaves the view unsorted.
            collection.SortDescriptions.Clear();
            System.Nullable<ListSortDirection> sort_order = ConvertSortOrder(SortingDisplayMember?.SortOrder);
            if (sort_order.HasValue)
            {
                var sort_description = new SortDescription(SortingDisplayMember.Name, sort_order.Value);
                collection.SortDescriptions.Add(sort_description);
            }
        }

        /// <summary>
        /// Ascending and Descending map across; None or null gives null, which callers treat as no
        /// sort.
        /// </summary>
        private static System.Nullable<ListSortDirection> ConvertSortOrder(System.Nullable<WinForms.SortOrder> sort_order)
        {
            switch (sort_order)
            {
                case WinForms.SortOrder.Ascending: return ListSortDirection.Ascending;
                case WinForms.SortOrder.Descending: return ListSortDirection.Descending;
            }
            return null;
        }
        /// <summary>
        /// The reverse mapping; null, meaning an unsorted column, becomes None.
        /// </summary>
        private static WinForms.SortOrder ConvertSortOrder(System.Nullable<ListSortDirection> sort_order)
        {
            switch (sort_order)
            {
                case ListSortDirection.Ascending: return WinForms.SortOrder.Ascending;
                case ListSortDirection.Descending: return WinForms.SortOrder.Descending;
            }
            return WinForms.SortOrder.None;
        }

        /// <summary>
        /// Each member becomes a text column headed by its Caption and bound to the property named
        /// by its Name, sized to share the width equally with other star columns.
        /// </summary>
        private static DataGridColumn ConvertColumn(DisplayMember display_member)
        {
            return new DataGridTextColumn()
            {
                Header = display_member?.Caption,
                Binding = new Binding(display_member?.Name),
                SortDirection = ConvertSortOrder(display_member?.SortOrder),
                Width = new DataGridLength(1, DataGridLengthUnitType.Star),
            };
        }
    }
}
