/*
 * Wraps a list for data binding and adds sorting by one property. ApplySortCore reorders the
 * wrapped items by each item's value of that property and raises a single Reset. RemoveSortCore
 * writes back the order captured when the list was built. Both go through Replace, which mutes
 * per-item change events while it rewrites the items.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace PriraTor.Connectors.FinancialEdgeNxt.Forms
{
    /// <summary>
    /// Missing from the shipped part: the search grid's result list, sortable by a bound property (ApplySort reorders
    /// the items by the property's value; RemoveSort puts back the order they came in).
    /// </summary>
    internal class SortableBindingList<T> : BindingList<T>
    {
        private readonly List<T> _originalOrder;
        private bool _isSorted;
        private ListSortDirection _sortDirection;
        private PropertyDescriptor? _sortProperty;

        public SortableBindingList(IList<T> items) : base(items)
        {
            // Copied because Items is the list handed to the base constructor, and Replace
            // rewrites that list in place; RemoveSortCore restores exactly this snapshot.
            _originalOrder = items.ToList();
        }

        protected override bool SupportsSortingCore => true;

        protected override bool IsSortedCore => _isSorted;

        protected override ListSortDirection SortDirectionCore => _sortDirection;

        protected override PropertyDescriptor? SortPropertyCore => _sortProperty;

        protected override void ApplySortCore(PropertyDescriptor prop, ListSortDirection direction)
        {
            // Nulls sort first. Two values of the same comparable type use CompareTo, and anything
            // else compares ToString text ordinally, e.g. 5 against "x" compares "5" with "x".
            var sorted = Items.OrderBy(item => prop?.GetValue(item), Comparer<object?>.Create((a, b) =>
                a is null ? (b is null ? 0 : -1) : b is null ? 1 : a is System.IComparable comparable && a.GetType() == b.GetType()
                    ? comparable.CompareTo(b)
                    : string.CompareOrdinal(a.ToString(), b.ToString()))).ToList();
            if (direction == ListSortDirection.Descending)
            {
                // Descending reverses the ascending result, so values 3, null, 1 end up as 3, 1,
                // null.
                sorted.Reverse();
            }
            Replace(sorted);
            _sortProperty = prop;
            _sortDirection = direction;
            _isSorted = true;
            OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }

        protected override void RemoveSortCore()
        {
            Replace(_originalOrder);
            _isSorted = false;
            _sortProperty = null;
            OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }

        private void Replace(IReadOnlyList<T> items)
        {
            var raise = RaiseListChangedEvents;
            // Muted so Clear and each Add raise no event; the earlier setting is put back, and the
            // callers raise one Reset afterwards.
            RaiseListChangedEvents = false;
            Items.Clear();
            foreach (var item in items)
            {
                Items.Add(item);
            }
            RaiseListChangedEvents = raise;
        }
    }
}
