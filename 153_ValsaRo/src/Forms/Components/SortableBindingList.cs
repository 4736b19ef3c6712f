/*
 * Adds one-column sorting to BindingList so a bound grid can sort when a column header is clicked.
 * ApplySortCore reorders the inner list by each item's value for the chosen property, records the
 * property and direction for the Core overrides, and raises a reset so the grid redraws.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace ValsaRo.Forms.Components
{
    /// <summary>
    /// A binding list the search grid can sort by a column: sorting reorders the list by the bound
    /// property's value, and the grid shows the order and direction.
    /// </summary>
    public class SortableBindingList<T> : BindingList<T>
    {
        private bool _isSorted;
        private ListSortDirection _sortDirection;
        private PropertyDescriptor? _sortProperty;

        /// <summary>
        /// ToList copies the items into a List&lt;T&gt;, which the cast of Items in ApplySortCore
        /// relies on.
        /// </summary>
        public SortableBindingList(IEnumerable<T> items) : base(items.ToList())
        {
        }

        protected override bool SupportsSortingCore => true;
        protected override bool IsSortedCore => _isSorted;
        protected override ListSortDirection SortDirectionCore => _sortDirection;
        protected override PropertyDescriptor? SortPropertyCore => _sortProperty;

        protected override void ApplySortCore(PropertyDescriptor prop, ListSortDirection direction)
        {
            var items = (List<T>)Items;
            // Comparer<object?>.Default puts nulls first, so ascending values 3, null, 1 become
            // null, 1, 3. OrderBy is stable, so equal values keep their relative order.
            var sorted = direction == ListSortDirection.Ascending
                ? items.OrderBy(item => prop.GetValue(item), Comparer<object?>.Default).ToList()
                : items.OrderByDescending(item => prop.GetValue(item), Comparer<object?>.Default).ToList();
            items.Clear();
            items.AddRange(sorted);
            _sortProperty = prop;
            _sortDirection = direction;
            _isSorted = true;
            OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }

        /// <summary>
        /// Clears the sort flags only; the items stay in their last sorted order.
        /// </summary>
        protected override void RemoveSortCore()
        {
            _isSorted = false;
            _sortProperty = null;
        }
    }
}
