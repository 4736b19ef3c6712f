/*
 * Holds a mutable pair of data grid column and row indices, where -1 in either index marks it as
 * unset. The default constructor builds the fully unset position, and the copy constructor copies
 * both struct values.
 */
namespace PriraTor.Core.LineItems
{
    public class DataGridCellPosition
    {
        public DataGridCellPosition()
            : this(new DataGridColumnIndex(-1), new DataGridRowIndex(-1))
        {
        }

        public DataGridCellPosition(DataGridCellPosition position)
            : this(position.ColumnIndex, position.RowIndex)
        {
        }

        public DataGridCellPosition(DataGridColumnIndex column_index, DataGridRowIndex row_index)
        {
            ColumnIndex = column_index;
            RowIndex = row_index;
        }

        public DataGridColumnIndex ColumnIndex { get; set; }
        public DataGridRowIndex RowIndex { get; set; }

        public bool IsValid => IsValidColumn && IsValidRow;

        /// <summary>
        /// A column counts as valid only when its value is zero or more.
        /// </summary>
        public bool IsValidColumn => ColumnIndex.Value > -1;

        public bool IsValidRow => RowIndex.Value > -1;
    }
}
