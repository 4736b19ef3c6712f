using System;

namespace PriraTor.Core.LineItems
{
    /// <summary>
    /// Provides data for the <see cref="ILineItemsTableEditor.RowCountChanged"/>
    /// </summary>
    public class RowCountChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Creates a new instance of the <see cref="RowCountChangedEventArgs"/> object.
        /// </summary>
        internal RowCountChangedEventArgs()
            : this(new TableRowIndex(-1))
        {
        }
        /// <summary>
        /// The parameterless constructor passes row -1, meaning no particular row.
        /// </summary>
        internal RowCountChangedEventArgs(TableRowIndex row_index)
        {
            RowIndex = row_index;
        }

        public TableRowIndex RowIndex { get; set; }
    }
}
