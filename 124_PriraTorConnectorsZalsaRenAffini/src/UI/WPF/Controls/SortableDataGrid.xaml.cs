/*
 * A WPF DataGrid whose columns, sort and widths are driven by three bindable properties. Setting
 * DisplayMembers builds one star-width text column per member and then mirrors later adds, moves,
 * removals and replacements in that collection, while ColumnWidths assigns widths to columns by
 * position. Sorting runs in a loop: a header click marks one DisplayMember with a sort order and
 * makes it SortingDisplayMember, whose change handler rewrites the items view's sort descriptions,
 * from which the column arrows are then set. The same sort and arrows are re-applied whenever the
 * items source or the display members change.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using PriraTor.Connectors.ZalsaRen.Affinity.UI.WPF.ViewModels;
using SortOrder = System.Windows.Forms.SortOrder;

namespace PriraTor.Connectors.ZalsaRen.Affinity.UI.WPF.Controls
{
    /// <summary>
    /// A <see cref="DataGrid"/> whose columns and sorting are driven by display members.
    /// </summary>
    public class SortableDataGrid : DataGrid
    {
        #region Dependency Properties

        /// <summary>
        /// The dependency property for the display members.
        /// </summary>
        public static readonly DependencyProperty DisplayMembersProperty =
            DependencyProperty.Register(nameof(DisplayMembers), typeof(ObservableCollection<DisplayMember>), typeof(SortableDataGrid),
                new FrameworkPropertyMetadata(default(ObservableCollection<DisplayMember>), FrameworkPropertyMetadataOptions.None, OnDisplayMembersPropertyChanged));

        /// <summary>
        /// The dependency property for the sorting display member.
        /// </summary>
        public static readonly DependencyProperty SortingDisplayMemberProperty =
            DependencyProperty.Register(nameof(SortingDisplayMember), typeof(DisplayMember), typeof(SortableDataGrid),
                new FrameworkPropertyMetadata(default(DisplayMember), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSortingDisplayMemberPropertyChanged));

        /// <summary>
        /// The dependency property for the column widths.
        /// </summary>
        public static readonly DependencyProperty ColumnWidthsProperty =
            DependencyProperty.Register(nameof(ColumnWidths), typeof(ObservableCollection<DataGridLength>), typeof(SortableDataGrid),
                new FrameworkPropertyMetadata(default(ObservableCollection<DataGridLength>), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnColumnWidthsPropertyChanged));

        #endregion

        #region Dependency Property Wrappers

        /// <summary>
        /// Gets/sets the display members of the DataGrid.
        /// </summary>
        public ObservableCollection<DisplayMember> DisplayMembers
        {
            get { return (ObservableCollection<DisplayMember>)GetValue(DisplayMembersProperty); }
            set { SetValue(DisplayMembersProperty, value); }
        }

        /// <summary>
        /// Gets/sets the display member used for sorting the DataGrid.
        /// </summary>
        public DisplayMember SortingDisplayMember
        {
            get { return (DisplayMember)GetValue(SortingDisplayMemberProperty); }
            set { SetValue(SortingDisplayMemberProperty, value); }
        }

        /// <summary>
        /// Gets/sets the width of the columns.
        /// </summary>
        public ObservableCollection<DataGridLength> ColumnWidths
        {
            get { return (ObservableCollection<DataGridLength>)GetValue(ColumnWidthsProperty); }
            set { SetValue(ColumnWidthsProperty, value); }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor.
        /// </summary>
        public SortableDataGrid()
        {
        }

        #endregion

        #region Event Handling

        /// <summary>
        /// Unhooks the previous collection first so its later changes no longer touch this grid;
        /// setting null only unhooks, and the existing columns stay.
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

                foreach (var display_member in DisplayMembers)
                {
                    Columns.Add(ConvertColumn(display_member));
                }

                // Widths are applied after the columns exist, since UpdateColumnWidths only walks
                // the columns already present.
                UpdateColumnWidths();

                var collection = Items;

                if (collection != null)
                {
                    // Sort descriptions are rewritten before the arrows are set, because
                    // UpdateColumnSortDirections reads the arrows back from those descriptions.
                    ApplyBoundDisplayMembersToCollection(collection);
                    UpdateColumnSortDirections(collection);
                }

                // Subscribed only after the initial build, so from here on each change to the
                // collection is mirrored column by column.
                new_value.CollectionChanged += DisplayMembersCollectionChanged;
            }
        }

        /// <summary>
        /// Only a non-null member re-sorts; clearing the property leaves the current sort
        /// descriptions and arrows in place.
        /// </summary>
        private void OnSortingDisplayMemberChanged(DisplayMember old_value, DisplayMember new_value)
        {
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
                new_value.CollectionChanged += ColumnWidthsCollectionChanged;
                // Applied at once so a new width list takes effect without waiting for a change
                // inside it.
                UpdateColumnWidths();
            }
        }

        /// <summary>
        /// Keeps Columns in step with the collection by index, relying on column i belonging to
        /// display member i.
        /// </summary>
        private void DisplayMembersCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var sortable_data_grid = this;

            if (sender is ObservableCollection<DisplayMember> display_members)
            {
                if (e.Action == NotifyCollectionChangedAction.Reset)
                {
                    sortable_data_grid.Columns.Clear();

                    foreach (DisplayMember display_member in display_members)
                    {
                        sortable_data_grid.Columns.Add(ConvertColumn(display_member));
                    }
                }
                else if (e.Action == NotifyCollectionChangedAction.Add)
                {
                    // Added members are appended after the existing columns rather than placed at
                    // NewStartingIndex, and they keep the star width from ConvertColumn since
                    // widths are not re-applied here.
                    foreach (DisplayMember display_member in e.NewItems)
                    {
                        sortable_data_grid.Columns.Add(ConvertColumn(display_member));
                    }
                }
                else if (e.Action == NotifyCollectionChangedAction.Move)
                {
                    sortable_data_grid.Columns.Move(e.OldStartingIndex, e.NewStartingIndex);
                }
                else if (e.Action == NotifyCollectionChangedAction.Remove)
                {
                    foreach (DisplayMember display_member in e.OldItems)
                    {
                        // Each removal shifts the next column down into OldStartingIndex, so
                        // removing at that index once per old item drops a contiguous run; e.g.
                        // two items removed from index 1 remove columns 1 and 2.
                        sortable_data_grid.Columns.RemoveAt(e.OldStartingIndex);
                    }
                }
                else if (e.Action == NotifyCollectionChangedAction.Replace)
                {
                    // Only the first new item is used, matching a single-item replace.
                    sortable_data_grid.Columns[e.NewStartingIndex] = ConvertColumn(e.NewItems[0] as DisplayMember);
                }
            }

            if (!(Items is ICollectionView collection))
            {
                return;
            }

            // The sort is re-applied after any change so newly built columns show the current
            // arrow.
            ApplyBoundDisplayMembersToCollection(collection);
            UpdateColumnSortDirections(collection);
        }

        private void ColumnWidthsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateColumnWidths();
        }

        /// <summary>
        /// The static callbacks here forward each dependency property change to the instance,
        /// casting the old and new values to the property's type.
        /// </summary>
        private static void OnDisplayMembersPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is SortableDataGrid sortable_data_grid)
            {
                sortable_data_grid.OnDisplayMembersChanged((ObservableCollection<DisplayMember>)e.OldValue, (ObservableCollection<DisplayMember>)e.NewValue);
            }
        }

        private static void OnSortingDisplayMemberPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is SortableDataGrid sortable_data_grid)
            {
                sortable_data_grid.OnSortingDisplayMemberChanged((DisplayMember)e.OldValue, (DisplayMember)e.NewValue);
            }
        }

        private static void OnColumnWidthsPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is SortableDataGrid sortable_data_grid)
            {
                sortable_data_grid.OnColumnWidthsChanged((ObservableCollection<DataGridLength>)e.OldValue, (ObservableCollection<DataGridLength>)e.NewValue);
            }
        }

        /// <summary>
        /// Occurs when the items source has changed.
        /// </summary>
        /// <param name="oldValue">The old value before the change if one existed.</param>
        /// <param name="newValue">The new value after the change if one exists.</param>
        protected override void OnItemsSourceChanged(System.Collections.IEnumerable oldValue, System.Collections.IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);
            // The sort is applied to the default view of the new source; for a null source that
            // view is null and nothing is updated.
            var collection = CollectionViewSource.GetDefaultView(newValue);

            if (collection == null)
            {
                return;
            }

            ApplyBoundDisplayMembersToCollection(collection);
            UpdateColumnSortDirections(collection);
            UpdateColumnWidths();
        }

        /// <summary>
        /// Occurs when the user sorts the <see cref="DataGrid"/>.
        /// </summary>
        /// <param name="eventArgs">The sorting event arguments.</param>
        protected override void OnSorting(DataGridSortingEventArgs eventArgs)
        {
            base.OnSorting(eventArgs);

            // Override the default sorting behaviour.
            eventArgs.Handled = true;

            // The new direction is read from the column after the base call and converted to a
            // SortOrder; a column without a direction gives None.
            var new_direction = ConvertSortOrder(eventArgs.Column.SortDirection);

            // Falls back to the header when the column has no SortMemberPath; either way it must
            // equal a member's Name for the sort to apply.
            object member_name = eventArgs.Column.SortMemberPath ?? eventArgs.Column.Header;

            // Every member is reset first, so at most one member carries a sort order afterwards.
            foreach (var display_member in DisplayMembers)
            {
                display_member.SortOrder = SortOrder.None;
            }

            var display_member_to_sort = DisplayMembers.FirstOrDefault(x => Equals(x.Name, member_name));

            // If no member matches, all orders stay None and SortingDisplayMember keeps its old
            // value.
            if (display_member_to_sort != null)
            {
                display_member_to_sort.SortOrder = new_direction;
                SortingDisplayMember = display_member_to_sort;
            }
        }

        #endregion

        #region Methods

        private void UpdateColumnSortDirections(ICollectionView collection)
        {
            // Only the last sort description counts; an empty list yields
            // default(SortDescription), which clears every arrow.
            var last_sort_description = collection.SortDescriptions.LastOrDefault();

            if (last_sort_description == default(SortDescription))
            {
                foreach (DataGridColumn column in Columns)
                {
                    column.SortDirection = null;
                }
            }
            else
            {
                foreach (DataGridColumn column in Columns)
                {
                    // Matched by SortMemberPath; e.g. a description ("Name", Descending) gives the
                    // column with path "Name" a descending arrow and clears all others.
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

        private void UpdateColumnWidths()
        {
            var column_widths = ColumnWidths;

            if (column_widths != null)
            {
                int i = 0;

                foreach (DataGridColumn column in Columns)
                {
                    // Widths are positional: with three columns and two widths, the third column
                    // gets default(DataGridLength) instead of keeping its star width.
                    column.Width = column_widths.ElementAtOrDefault(i);
                    i++;
                }
            }
        }

        private void ApplyBoundDisplayMembersToCollection(ICollectionView collection)
        {
            // Cleared every time, so a null SortingDisplayMember or a None order leaves the view
            // unsorted.
            collection.SortDescriptions.Clear();

            // The property pattern only checks for null; the order itself is read again below.
            if (SortingDisplayMember is {SortOrder: var sort_order})
            {
                var direction = ConvertSortOrder(SortingDisplayMember.SortOrder);

                if (direction != null)
                {
                    // The member's Name serves as the property to sort by, the same path its
                    // column binds to.
                    var sort_description = new SortDescription(SortingDisplayMember.Name, direction.Value);
                    collection.SortDescriptions.Add(sort_description);
                }
            }
        }

        /// <summary>
        /// The two ConvertSortOrder overloads translate between the SortOrder used by display
        /// members and the WPF ListSortDirection; None maps to null here.
        /// </summary>
        private static ListSortDirection? ConvertSortOrder(SortOrder? sort_order)
        {
            if (sort_order == SortOrder.Ascending)
            {
                return ListSortDirection.Ascending;
            }

            if (sort_order == SortOrder.Descending)
            {
                return ListSortDirection.Descending;
            }

            return null;
        }

        /// <summary>
        /// Null maps to None, so a column without a sort arrow clears the member's order.
        /// </summary>
        private static SortOrder ConvertSortOrder(ListSortDirection? sort_order)
        {
            if (sort_order == ListSortDirection.Ascending)
            {
                return SortOrder.Ascending;
            }

            if (sort_order == ListSortDirection.Descending)
            {
                return SortOrder.Descending;
            }

            return SortOrder.None;
        }

        private static DataGridColumn ConvertColumn(DisplayMember display_member)
        {
            // Each column binds to the member's Name, shows its Caption as header and takes its
            // arrow from its SortOrder; a width of 1 star shares space equally until ColumnWidths
            // overrides it.
            return new DataGridTextColumn
            {
                Header = display_member?.Caption,
                Binding = new Binding(display_member?.Name),
                SortDirection = ConvertSortOrder(display_member?.SortOrder),
                Width = new DataGridLength(1, DataGridLengthUnitType.Star)
            };
        }

        #endregion
    }
}
