/*
 * Pairs a table column index with an error description. The parameterless constructor gives column
 * -1 and an empty description.
 */
namespace PriraTor.Core.LineItems
{
    public class GridColumnError
    {
        public GridColumnError()
            : this(new TableColumnIndex(-1), string.Empty)
        {
        }

        public GridColumnError(TableColumnIndex column_index, string error_description)
        {
            ColumnIndex = column_index;
            ErrorDescription = error_description;
        }

        public TableColumnIndex ColumnIndex { get; set; }

        public string ErrorDescription { get; set; }
    }
}
