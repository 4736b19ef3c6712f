/*
 * Orders ListView items by the text of one sub-item column using string.Compare, negating the
 * result for descending order. Constructors without a sort order leave it at None, which sorts
 * ascending, and the parameterless one uses column 0.
 */
using System.Collections;

namespace PriraTor.Desktop.IO.UI
{
    
    internal class ListViewItemComparer : IComparer
    {
        private readonly int _columnIndex;
        private readonly SortOrder _sortOrder;

        public ListViewItemComparer()
        {
            _columnIndex = 0;
        }

        public ListViewItemComparer(int column_index)
        {
            _columnIndex = column_index;
        }

        public ListViewItemComparer(int column_index, SortOrder sort_order)
        {
            _columnIndex = column_index;
            _sortOrder = sort_order;
        }

        public int Compare(object? x, object? y)
        {
            var result = string.Compare(((ListViewItem)x!).SubItems[_columnIndex].Text, ((ListViewItem)y!).SubItems[_columnIndex].Text);
            if(_sortOrder == SortOrder.Descending)
            {
                result *= -1;
            }
            return result;
        }
    }
}
