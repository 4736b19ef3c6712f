/*
 * Holds a mutable pair of annotation grid column and row indices, where -1 in either index marks
 * it as unset. The default constructor builds the fully unset position, and the copy constructor
 * copies both struct values.
 */
namespace PriraTor.Core.LineItems
{
    public class AnnotationCellPosition
    {
        public AnnotationCellPosition()
            : this(new AnnotationGridColumnIndex(-1), new AnnotationGridRowIndex(-1))
        {
        }

        public AnnotationCellPosition(AnnotationCellPosition position)
            : this(position.ColumnIndex, position.RowIndex)
        {
        }

        public AnnotationCellPosition(AnnotationGridColumnIndex column_index, AnnotationGridRowIndex row_index)
        {
            ColumnIndex = column_index;
            RowIndex = row_index;
        }

        public AnnotationGridColumnIndex ColumnIndex { get; set; }
        public AnnotationGridRowIndex RowIndex { get; set; }

        public bool IsValid => IsValidColumn && IsValidRow;

        /// <summary>
        /// A column counts as valid only when its value is zero or more, so -1 and any lower value
        /// are invalid.
        /// </summary>
        public bool IsValidColumn => ColumnIndex.Value > -1;

        public bool IsValidRow => RowIndex.Value > -1;
    }
}
