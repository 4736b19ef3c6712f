/*
 * A DataGrid whose columns come from a bound collection of DisplayMember objects and whose row
 * order is driven by a single SortingDisplayMember. Assigning or editing DisplayMembers rebuilds
 * or patches Columns index for index, and ColumnWidths is copied onto the columns by position. A
 * header click goes through OnSorting, which gives the clicked member the next sort order, clears
 * the others and stores it in SortingDisplayMember. ApplyBoundDisplayMembersToCollection then
 * turns that member into the item view's only SortDescription, and UpdateColumnSortDirections
 * draws the arrow from it. Changes to the members, the sort member or the items source re-run that
 * pair.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using FormsSortOrder = System.Windows.Forms.SortOrder;
using PriraTor.Connectors.NetDocuments.UI.WPF.ViewModels;

namespace PriraTor.Connectors.NetDocuments.UI.WPF.Controls
{
    public class SortableDataGrid : DataGrid
    {
        /// <summary>
        /// Only replacing the whole collection reaches OnDisplayMembersPropertyChanged; edits
        /// inside it arrive through DisplayMembersCollectionChanged, which is subscribed to the
        /// current collection.
        /// </summary>
        public static readonly DependencyProperty DisplayMembersProperty =
            DependencyProperty.Register(nameof(DisplayMembers),
                                        typeof(ObservableCollection<DisplayMember>),
                                        typeof(SortableDataGrid),
                                        new FrameworkPropertyMetadata(default, OnDisplayMembersPropertyChanged));

        /// <summary>
        /// Binds two-way by default, so the member chosen by a header click flows back to the bound
        /// source.
        /// </summary>
        public static readonly DependencyProperty SortingDisplayMemberProperty =
            DependencyProperty.Register(nameof(SortingDisplayMember),
                                        typeof(DisplayMember),
                                        typeof(SortableDataGrid),
                                        new FrameworkPropertyMetadata(default, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                                                                      OnSortingDisplayMemberPropertyChanged));

        /// <summary>
        /// Binds two-way by default, but here widths only flow from this collection onto the
        /// columns; no code writes column widths back into it.
        /// </summary>
        public static readonly DependencyProperty ColumnWidthsProperty =
            DependencyProperty.Register(nameof(ColumnWidths),
                                        typeof(ObservableCollection<DataGridLength>),
                                        typeof(SortableDataGrid),
                                        new FrameworkPropertyMetadata(default, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                                                                      OnColumnWidthsPropertyChanged));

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

        /// <summary>
        /// Unsubscribes from the old collection before subscribing to the new one, so only one
        /// collection drives the columns. A null new value leaves the existing columns in place.
        /// Rebuilt columns start at one star each, because UpdateColumnWidths is not called here.
        /// </summary>
        private void OnDisplayMembersChanged(ObservableCollection<DisplayMember> old_value, ObservableCollection<DisplayMember> new_value)
        {
            if (old_value != null)
            {
                old_value.CollectionChanged -= DisplayMembersCollectionChanged;
            }

            if (new_value != null)
            {
                Columns.Clear();

                if (DisplayMembers == null)
                {
                    return;
                }

                foreach (DisplayMember display_member in DisplayMembers)
                {
                    Columns.Add(ConvertColumn(display_member));
                }

                // Items is the grid's own item view; the sort descriptions applied to it set the
                // order of the rows.
                ICollectionView collection = this.Items;
                if (collection != null)
                {
                    ApplyBoundDisplayMembersToCollection(collection);
                    UpdateColumnSortDirections(collection);
                }

                new_value.CollectionChanged += DisplayMembersCollectionChanged;
            }
        }

        /// <summary>
        /// A null new value does nothing, so the current sort and arrows stay. Assigning the same
        /// member again raises no change, which is why OnSorting applies the sort itself.
        /// </summary>
        private void OnSortingDisplayMemberChanged(DisplayMember old_value, DisplayMember new_value)
        {
            if (new_value != null)
            {
                ICollectionView collection = this.Items;
                if (collection != null)
                {
                    ApplyBoundDisplayMembersToCollection(collection);
                    UpdateColumnSortDirections(collection);
                }
            }
        }

        /// <summary>
        /// Widths are applied as soon as a collection is assigned and again after each edit inside
        /// it.
        /// </summary>
        private void OnColumnWidthsChanged(ObservableCollection<DataGridLength> old_value, ObservableCollection<DataGridLength> new_value)
        {
            if (old_value != null)
            {
                old_value.CollectionChanged -= ColumnWidthsCollectionChanged;
            }

            if (new_value != null)
            {
                new_value.CollectionChanged += ColumnWidthsCollectionChanged;
                UpdateColumnWidths();
            }
        }

        private void DisplayMembersCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The sender of CollectionChanged is the collection, not the grid, so the columns of
            // this grid are updated before the re-sort below runs.
            SortableDataGrid data_grid = this;

            if (data_grid != null)
            {
                // Columns mirror DisplayMembers by index, so each action edits Columns at the
                // positions the event reports.
                if (e.Action == NotifyCollectionChangedAction.Reset)
                {
                    data_grid.Columns.Clear();

                    foreach (DisplayMember display_member in data_grid.DisplayMembers)
                    {
                        data_grid.Columns.Add(ConvertColumn(display_member));
                    }
                }
                else if (e.Action == NotifyCollectionChangedAction.Add)
                {
                    // New columns are appended after the existing ones.
                    foreach (DisplayMember display_member in e.NewItems)
                    {
                        data_grid.Columns.Add(ConvertColumn(display_member));
                    }
                }
                else if (e.Action == NotifyCollectionChangedAction.Move)
                {
                    data_grid.Columns.Move(e.OldStartingIndex, e.NewStartingIndex);
                }
                else if (e.Action == NotifyCollectionChangedAction.Remove)
                {
                    // The loop ignores the item and removes at the same index each time while
                    // later columns shift down. Removing 2 members from index 1 therefore removes
                    // columns 1 and 2.
                    foreach (DisplayMember display_member in e.OldItems)
                    {
                        data_grid.Columns.RemoveAt(e.OldStartingIndex);
                    }
                }
                else if (e.Action == NotifyCollectionChangedAction.Replace)
                {
                    // Only the first replaced item is converted.
                    data_grid.Columns[e.NewStartingIndex] = ConvertColumn(e.NewItems[0] as DisplayMember);
                }
            }

            // The sort is re-applied after the column edit so the arrow lands on a column that
            // exists now.
            ICollectionView collection = this.Items;
            if (collection != null)
            {
                ApplyBoundDisplayMembersToCollection(collection);
                UpdateColumnSortDirections(collection);
            }
        }

        private void ColumnWidthsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateColumnWidths();
        }

        private static void OnDisplayMembersPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SortableDataGrid data_grid = d as SortableDataGrid;
            if (data_grid != null)
            {
                data_grid.OnDisplayMembersChanged((ObservableCollection<DisplayMember>)e.OldValue, (ObservableCollection<DisplayMember>)e.NewValue);
            }
        }

        private static void OnSortingDisplayMemberPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SortableDataGrid data_grid = d as SortableDataGrid;
            if (data_grid != null)
            {
                data_grid.OnSortingDisplayMemberChanged((DisplayMember)e.OldValue, (DisplayMember)e.NewValue);
            }
        }

        private static void OnColumnWidthsPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SortableDataGrid data_grid = d as SortableDataGrid;
            if (data_grid != null)
            {
                data_grid.OnColumnWidthsChanged((ObservableCollection<DataGridLength>)e.OldValue, (ObservableCollection<DataGridLength>)e.NewValue);
            }
        }

        /// <summary>
        /// After the base class switches sources, the sort from SortingDisplayMember and the stored
        /// widths are applied to the new source's default view, so a new result set keeps the
        /// chosen order.
        /// </summary>
        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);

            // Any default view type is accepted; a null source yields null and skips the updates.
            ICollectionView collection = CollectionViewSource.GetDefaultView(newValue);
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
            // The column's current direction is toggled, so the member receives the next
            // direction; an unsorted column starts ascending.
            FormsSortOrder new_sort_order = eventArgs.Column.SortDirection == ListSortDirection.Ascending
                ? FormsSortOrder.Descending
                : FormsSortOrder.Ascending;
            // The clicked column is matched to a member by its SortMemberPath, or by its Header
            // when that path is null. The match is against DisplayMember.Name using object.Equals.
            object member_name = eventArgs.Column.SortMemberPath ?? eventArgs.Column.Header;

            // Every member is reset to None first, so after the click at most one member holds a
            // sort order.
            foreach (DisplayMember display_member in this.DisplayMembers)
            {
                display_member.SortOrder = FormsSortOrder.None;
            }

            DisplayMember sorting_display_member = this.DisplayMembers.FirstOrDefault(x => object.Equals(x.Name, member_name));
            if (sorting_display_member != null)
            {
                sorting_display_member.SortOrder = new_sort_order;
                
                // This setter fires OnSortingDisplayMemberChanged when the member changes.
                // Clicking the same column twice assigns the same object and raises no change, so
                // the next two lines apply the sort explicitly.
                SortingDisplayMember = sorting_display_member;
                ApplyBoundDisplayMembersToCollection(this.Items);
                UpdateColumnSortDirections(this.Items);
            }
        }

        /// <summary>
        /// Only the last SortDescription decides the arrow. An empty list yields
        /// default(SortDescription), which clears every arrow; otherwise only the column whose
        /// SortMemberPath equals its PropertyName shows a direction.
        /// </summary>
        private void UpdateColumnSortDirections(ICollectionView collection)
        {
            SortDescription last_sort_description = collection.SortDescriptions.LastOrDefault();
            if (last_sort_description == default)
            {
                foreach (DataGridColumn column in this.Columns)
                {
                    column.SortDirection = null;
                }
            }
            else
            {
                foreach (DataGridColumn column in this.Columns)
                {
                    if (column.SortMemberPath == last_sort_description.PropertyName)
                    {
                        column.SortDirection = last_sort_description.Direction;
                    }
                    else
                    {
                        column.SortDirection = null;
                    }
                }
            }
        }

        /// <summary>
        /// Width i of ColumnWidths goes to column i. Columns beyond the end of the list get
        /// default(DataGridLength), and extra widths are ignored. A null collection leaves the
        /// widths untouched.
        /// </summary>
        private void UpdateColumnWidths()
        {
            ObservableCollection<DataGridLength> column_widths = this.ColumnWidths;
            if (column_widths != null)
            {
                int column_index = 0;
                foreach (DataGridColumn display_column in this.Columns)
                {
                    display_column.Width = column_widths.ElementAtOrDefault(column_index);
                    column_index++;
                }
            }
        }

        /// <summary>
        /// The descriptions are cleared first, then at most one SortDescription is added, built
        /// from SortingDisplayMember's Name. A member whose SortOrder is None converts to null and
        /// leaves the view unsorted.
        /// </summary>
        private void ApplyBoundDisplayMembersToCollection(ICollectionView collection)
        {
            collection.SortDescriptions.Clear();

            if (this.SortingDisplayMember?.SortOrder != null)
            {
                ListSortDirection? list_sort_direction = ConvertSortOrder(this.SortingDisplayMember.SortOrder);
                if (list_sort_direction.HasValue)
                {
                    SortDescription sort_description = new SortDescription(this.SortingDisplayMember.Name, list_sort_direction.Value);
                    collection.SortDescriptions.Add(sort_description);
                }
            }
        }

        /// <summary>
        /// Ascending and Descending map across; None, any other value and null give null, which
        /// means no sort.
        /// </summary>
        private static ListSortDirection? ConvertSortOrder(FormsSortOrder? sort_order)
        {
            if (sort_order.HasValue)
            {
                switch (sort_order.Value)
                {
                    case FormsSortOrder.Ascending: return ListSortDirection.Ascending;
                    case FormsSortOrder.Descending: return ListSortDirection.Descending;
                }
            }

            return null;
        }

        /// <summary>
        /// Reverse mapping: null and any unmatched direction become None.
        /// </summary>
        private static FormsSortOrder ConvertSortOrder(ListSortDirection? sort_order)
        {
            if (sort_order.HasValue)
            {
                switch (sort_order.Value)
                {
                    case ListSortDirection.Ascending: return FormsSortOrder.Ascending;
                    case ListSortDirection.Descending: return FormsSortOrder.Descending;
                }
            }

            return FormsSortOrder.None;
        }

        /// <summary>
        /// Each member becomes a text column bound to its Name and headed by its Caption. The
        /// column is one star wide, so all columns share the width equally until ColumnWidths
        /// overrides them. The member's SortOrder sets the initial arrow.
        /// </summary>
        private static DataGridColumn ConvertColumn(DisplayMember display_member)
        {
            return new DataGridTextColumn()
            {
                Header = display_member?.Caption,
                Binding = new Binding(display_member?.Name),
                SortDirection = ConvertSortOrder(display_member?.SortOrder),
                Width = new DataGridLength(1, DataGridLengthUnitType.Star)
            };
        }
    }
}
