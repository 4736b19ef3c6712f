/*
 * Pairs an OcrColumnIndex with an OcrRowIndex to address one cell of the OCR grid word results,
 * with -1 meaning that an index is unset.
 */
namespace PriraTor.Core.LineItems
{
    /// <summary>
    /// Provides the position (column index and row index) of a cell in the original OCR grid word results
    /// </summary>
    class OcrCellPosition
    {
        /// <summary>
        /// The default position is (-1, -1), so IsValid stays false until both indices are set to
        /// zero or more.
        /// </summary>
        internal OcrCellPosition()
            : this(new OcrColumnIndex(-1),
                new OcrRowIndex(-1))
        {
        }

        /// <summary>
        /// Copies both index values; since they are structs, later changes to either position leave
        /// the other unchanged.
        /// </summary>
        internal OcrCellPosition(OcrCellPosition position)
            : this(position.ColumnIndex,
                     position.RowIndex)
        {
        }

        internal OcrCellPosition(OcrColumnIndex column_index, OcrRowIndex row_index)
        {
            ColumnIndex = column_index;
            RowIndex = row_index;
        }

        internal OcrColumnIndex ColumnIndex { get; set; }
        internal OcrRowIndex RowIndex { get; set; }

        internal bool IsValid
        {
            get { return IsValidColumn && IsValidRow; }
        }

        internal bool IsValidColumn
        {
            get { return ColumnIndex.Value > -1; }
        }

        internal bool IsValidRow
        {
            get { return RowIndex.Value > -1; }
        }
    }
}
