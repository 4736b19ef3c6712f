/*
 * Turns a bindable list of DisplayMember objects into text columns and keeps sorting in step
 * between the grid, the members and the items' collection view. DisplayMembers and its change
 * events build the columns. SortingDisplayMember names the member whose SortOrder becomes the
 * single sort description on the view, after which each column's arrow is reset from that
 * description. A header click in OnSorting moves the order onto the clicked member and makes it
 * SortingDisplayMember, which drives the same path. ColumnWidths are copied onto the columns by
 * position whenever that list or the items source changes.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

using PriraTor.Connectors.AuthorityAltitude.OData;
using PriraTor.Connectors.Sdk.UI;

using UiControl = System.Windows.Controls.DataGrid;

namespace PriraTor.Connectors.AuthorityAltitude.UI.WPF.SortableGrid
{
    /// <summary>
    /// Represents a datagrid that limits it's columns to those explicitly set
    /// and updates clients about the bound display member that is sorted
    /// </summary>
    public class SortableDataGrid : UiControl
    {
        
        /// <summary>
        /// Assigning a different collection rebuilds the columns and moves the CollectionChanged
        /// subscription from the old collection to the new one.
        /// </summary>
        public static readonly DependencyProperty DisplayMembersProperty =
            DependencyProperty.Register("DisplayMembers", typeof(ObservableCollection<DisplayMember>), typeof(SortableDataGrid), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.None, OnDisplayMembersPropertyChanged));

        /// <summary>
        /// Registered with Inherits, so the value also flows to child elements; a non-null change
        /// reapplies the sort.
        /// </summary>
        public static readonly DependencyProperty SortingDisplayMemberProperty =
            DependencyProperty.Register("SortingDisplayMember", typeof(DisplayMember), typeof(SortableDataGrid), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits, OnSortingDisplayMemberPropertyChanged));

        /// <summary>
        /// Also inheritable; a new list resubscribes its change event and reapplies the widths.
        /// </summary>
        public static readonly DependencyProperty ColumnWidthsProperty =
            DependencyProperty.Register("ColumnWidths", typeof(ObservableCollection<DataGridLength>), typeof(SortableDataGrid), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits, OnColumnWidthsPropertyChanged));

        #region properties

        public ObservableCollection<DisplayMember> DisplayMembers
        {
            get => (ObservableCollection<DisplayMember>) GetValue(DisplayMembersProperty);
            set => SetValue(DisplayMembersProperty, value);
        }

        public DisplayMember SortingDisplayMember
        {
            get => (DisplayMember) GetValue(SortingDisplayMemberProperty);
            set => SetValue(SortingDisplayMemberProperty, value);
        }


        public ObservableCollection<DataGridLength> ColumnWidths
        {
            get => (ObservableCollection<DataGridLength>) GetValue(ColumnWidthsProperty);
            set => SetValue(ColumnWidthsProperty, value);
        }

        #endregion

        #region event handlers

        /// <summary>
        /// Unsubscribing from the old collection before subscribing to the new one keeps only the
        /// current collection wired to DisplayMembersCollectionChanged. When the new collection is
        /// null, the existing columns are kept and nothing is subscribed.
        /// </summary>
        private void OnDisplayMembersChanged(ObservableCollection<DisplayMember> old_value, ObservableCollection<DisplayMember> new_value)
        {
            if (old_value != null)
            {
                old_value.CollectionChanged -= DisplayMembersCollectionChanged;
            }

            if (new_value != null)
            {
                // Columns are rebuilt from scratch, one star-width text column per member, so any
                // columns set elsewhere are discarded.
                Columns.Clear();
                
                if (DisplayMembers == null)
                {
                    return;
                }
                
                foreach (var member in DisplayMembers)
                {
                    Columns.Add(ConvertColumn(member));
                }
                
                // Sort descriptions are reapplied before the directions, so the new columns show
                // the arrow of the current SortingDisplayMember. UpdateColumnSortDirections reads
                // the descriptions set just before it.
                var collection = Items;
                if (collection != null)
                {
                    // apply all sort descriptions
                    ApplyBoundDisplayMembersToCollection(collection);

                    // update the columns from the collection
                    UpdateColumnSortDirections(collection);
                }

                new_value.CollectionChanged += DisplayMembersCollectionChanged;
            }
        }

        /// <summary>
        /// Only a non-null member triggers work; assigning null leaves the current sort
        /// descriptions and column arrows unchanged.
        /// </summary>
        private void OnSortingDisplayMemberChanged(DisplayMember old_value, DisplayMember new_value)
        {
            if (new_value != null)
            {
                var collection = Items;
                if (collection != null)
                {
                    // apply all sort descriptions
                    ApplyBoundDisplayMembersToCollection(collection);

                    // update the columns from the collection
                    UpdateColumnSortDirections(collection);
                }
            }
        }


        /// <summary>
        /// The widths are applied at once, and again on every later change to the list, whatever
        /// the change type.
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

        /// <summary>
        /// Mirrors each change to DisplayMembers onto Columns so that the two stay index-aligned,
        /// then reapplies the sort.
        /// </summary>
        private void DisplayMembersCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            var dg = this;
            if (dg != null)
            {
                // A Reset carries no item lists, so the columns are rebuilt from the whole current
                // collection.
                if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Reset)
                {
                    dg.Columns.Clear();

                    foreach (DisplayMember item in DisplayMembers)
                    {
                        dg.Columns.Add(ConvertColumn(item));
                    }
                }
                else if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
                {
                    foreach (DisplayMember item in e.NewItems)
                    {
                        dg.Columns.Add(ConvertColumn(item));
                    }
                }
                else if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Move)
                {
                    dg.Columns.Move(e.OldStartingIndex, e.NewStartingIndex);
                }
                else if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
                {
                    // Each removal shifts later columns down, so removing at the same start index
                    // once per old item deletes the whole range: two items from index 1 remove
                    // columns 1 and 2.
                    foreach (DisplayMember item in e.OldItems)
                    {
                        dg.Columns.RemoveAt(e.OldStartingIndex);
                    }
                }
                else if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Replace)
                {
                    // The replacement is a fresh column, so it takes star width and the new
                    // member's own sort order.
                    dg.Columns[e.NewStartingIndex] = ConvertColumn(e.NewItems[0] as DisplayMember);
                }
            }
            

            // Runs after every action, so newly added columns also get their arrow from the view's
            // current sort description rather than only from their own member.
            var collection = Items;
            if (collection != null)
            {
                // apply all sort descriptions
                ApplyBoundDisplayMembersToCollection(collection);

                // update the columns from the collection
                UpdateColumnSortDirections(collection);
            }
        }

        private void ColumnWidthsCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            UpdateColumnWidths();
        }

        #endregion

        #region dependency properties

        /// <summary>
        /// The static callbacks required by the dependency property metadata each forward the typed
        /// old and new values to the instance handler; the type check ignores other owners.
        /// </summary>
        static void OnDisplayMembersPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is SortableDataGrid dg)
            {
                dg.OnDisplayMembersChanged(e.OldValue as ObservableCollection<DisplayMember>, e.NewValue as ObservableCollection<DisplayMember>);
            }
        }

        private static void OnSortingDisplayMemberPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is SortableDataGrid dg)
            {
                dg.OnSortingDisplayMemberChanged(e.OldValue as DisplayMember, e.NewValue as DisplayMember);
            }
        }

        private static void OnColumnWidthsPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is SortableDataGrid dg)
            {
                dg.OnColumnWidthsChanged(e.OldValue as ObservableCollection<DataGridLength>, e.NewValue as ObservableCollection<DataGridLength>);
            }
        }

        #endregion

        /// <summary>
        /// A null source yields no default view, so nothing is synced when the items are cleared.
        /// </summary>
        protected override void OnItemsSourceChanged(System.Collections.IEnumerable oldValue, System.Collections.IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);

            // The default view is used through ICollectionView, whatever its concrete type.
            var collection = CollectionViewSource.GetDefaultView(newValue);

            // A new source brings its own view, so the member sort, the column arrows and the
            // widths are all reapplied to it.
            if (collection != null)
            {
                // apply all sort descriptions
                ApplyBoundDisplayMembersToCollection(collection);

                // update the columns from the collection
                UpdateColumnSortDirections(collection);


                // update the column widths
                UpdateColumnWidths();
            }
        }

        protected override void OnSorting(DataGridSortingEventArgs eventArgs)
        {
            base.OnSorting(eventArgs);

            // set event to handled to prevent the collection view for taking over
            eventArgs.Handled = true;
                        
            // find the display member in the list
            var sort_direction = ConvertSortOrder(eventArgs.Column.SortDirection);
            // SortMemberPath is used when set, otherwise the header object. The match below
            // compares it with DisplayMember.Name, not with Caption.
            var sort_member = eventArgs.Column.SortMemberPath ?? eventArgs.Column.Header;

            // remove sort direction from other members
            foreach (var x in DisplayMembers)
            {
                x.SortOrder = null;
            }

            // set the sort direction on the new member
            var matching_member = DisplayMembers.FirstOrDefault(x => Equals(x.Name, sort_member));
            // With no matching member, every member is left with a null order and
            // SortingDisplayMember is not reassigned.
            if (matching_member != null)
            {
                matching_member.SortOrder = sort_direction;
                // When this differs from the current value, OnSortingDisplayMemberChanged runs and
                // rebuilds the view's sort descriptions from this member.
                SortingDisplayMember = matching_member;
            }
        }

        /// <summary>
        /// Shows a direction only on columns whose SortMemberPath equals the last sort
        /// description's property name, and clears all others. With descriptions for Name and then
        /// Id, only the Id column gets an arrow.
        /// </summary>
        private void UpdateColumnSortDirections(ICollectionView collection)
        {
            var last_sort_description = collection.SortDescriptions.LastOrDefault();
            // LastOrDefault returns the default SortDescription, with a null property name, when
            // the view has none, so this branch means no sorting.
            if (last_sort_description == default(SortDescription))
            {
                // if there's no sort description for the collection then remove direction from all columns
                foreach (var col in Columns)
                {
                    col.SortDirection = default(ListSortDirection?);
                }
            }
            else
            {
                // update columns to reflect the last sort description in the collection
                foreach (var col in Columns)
                {
                    if (col.SortMemberPath == last_sort_description.PropertyName)
                    {
                        col.SortDirection = last_sort_description.Direction;
                    }
                    else
                    {
                        col.SortDirection = default(ListSortDirection?);
                    }
                }
            }
        }

        /// <summary>
        /// Assigns widths by index: the first width to the first column, and so on. Columns beyond
        /// the list get default(DataGridLength) instead of keeping their star width. With three
        /// widths and five columns, the last two receive the default, and surplus widths are
        /// ignored.
        /// </summary>
        private void UpdateColumnWidths()
        {
            var widths = ColumnWidths;
            if (widths != null)
            {
                var index = 0;
                foreach (var col in Columns)
                {
                    col.Width = widths.ElementAtOrDefault(index);
                    index++;
                }
            }
        }


        /// <summary>
        /// Replaces all sort descriptions with at most one, built from SortingDisplayMember's Name
        /// and order; a null member or a null order leaves the view unsorted. For example, a member
        /// named CreditorName with Descending yields a single descending description on
        /// CreditorName.
        /// </summary>
        private void ApplyBoundDisplayMembersToCollection(ICollectionView collection)
        {
            collection.SortDescriptions.Clear();
            if (SortingDisplayMember?.SortOrder != null)
            {
                var sort_order = ConvertSortOrder(SortingDisplayMember.SortOrder.Value);
                if (sort_order != null)
                {
                    var sort_description = new SortDescription(SortingDisplayMember.Name, sort_order.Value);

                    collection.SortDescriptions.Add(sort_description);
                }
            }
        }

        /// <summary>
        /// Maps the grid's sort order to ListSortDirection; null, and any other value, map to null.
        /// </summary>
        private static ListSortDirection? ConvertSortOrder(OData.SortOrder? sort_order)
        {
            switch (sort_order)
            {

                case SortOrder.Ascending: return ListSortDirection.Ascending;
                case SortOrder.Descending: return ListSortDirection.Descending;
                default: return default(ListSortDirection?);
            }
        }

        /// <summary>
        /// The inverse mapping, used in OnSorting to read a column's direction; a column with no
        /// direction gives null.
        /// </summary>
        private static OData.SortOrder? ConvertSortOrder(ListSortDirection? sort_order)
        {
            switch (sort_order)
            {

                case ListSortDirection.Ascending: return SortOrder.Ascending;
                case ListSortDirection.Descending: return SortOrder.Descending;
                default: return default(OData.SortOrder?);
            }
        }

        /// <summary>
        /// Every column is a text column bound to the member's Name with star width 1, so the
        /// columns share space equally until ColumnWidths overrides them. The initial arrow follows
        /// the member's own order.
        /// </summary>
        private static DataGridColumn ConvertColumn(DisplayMember display_member)
        {
            return new DataGridTextColumn 
            {
                Header = display_member?.Caption,
                Binding = new Binding(display_member?.Name),
                SortDirection = ConvertSortOrder(display_member?.SortOrder),
                Width = new DataGridLength(1, DataGridLengthUnitType.Star)
            };
        }

    }
}
