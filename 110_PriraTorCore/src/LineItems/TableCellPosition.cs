/*
 * Public table-coordinate counterpart of the OCR cell position: a TableColumnIndex and a
 * TableRowIndex pair, where -1 means an index is unset.
 */
namespace PriraTor.Core.LineItems
{
    public class TableCellPosition
    {
        /// <summary>
        /// The default is (-1, -1), so IsValid stays false until both indices are zero or more.
        /// </summary>
        public TableCellPosition()
            : this(new TableColumnIndex(-1),
                new TableRowIndex(-1))
        {
        }

        /// <summary>
        /// Copies both struct index values, so later changes to either position do not affect the
        /// other.
        /// </summary>
        public TableCellPosition(TableCellPosition position)
            : this(position.ColumnIndex,
                     position.RowIndex)
        {
        }

        public TableCellPosition(TableColumnIndex column_index, TableRowIndex row_index)
        {
            ColumnIndex = column_index;
            RowIndex = row_index;
        }

        public TableColumnIndex ColumnIndex { get; set; }
        public TableRowIndex RowIndex { get; set; }

        public bool IsValid
        {
            get { return IsValidColumn && IsValidRow; }
        }

        public bool IsValidColumn
        {
            get { return ColumnIndex.Value > -1; }
        }

        public bool IsValidRow
        {
            get { return RowIndex.Value > -1; }
        }
    }
}
