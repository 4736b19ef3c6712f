/*
 * Event data carrying the table cell position that changed. The parameterless constructor supplies
 * a newly constructed TableCellPosition rather than null.
 */
using System;

namespace PriraTor.Core.LineItems
{
    public class CellChangedEventArgs : EventArgs
    {
        public CellChangedEventArgs()
            : this(new TableCellPosition())
        {
        }

        public CellChangedEventArgs(TableCellPosition position)
        {
            Position = position;
        }

        public TableCellPosition Position { get; set; }
    }
}
