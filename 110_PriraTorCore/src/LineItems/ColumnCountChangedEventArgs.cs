/*
 * Event data naming the table column involved in a column count change. The parameterless
 * constructor uses column index -1.
 */
using System;

namespace PriraTor.Core.LineItems
{
    public class ColumnCountChangedEventArgs : EventArgs
    {
        public ColumnCountChangedEventArgs()
            : this(new TableColumnIndex(-1))
        {
        }

        public ColumnCountChangedEventArgs(TableColumnIndex column_index)
        {
            ColumnIndex = column_index;
        }

        public TableColumnIndex ColumnIndex { get; set; }
    }
}
