/*
 * Read-only view of a processed grid: output cells, data row count, per-column totals, delimited
 * text export, source kind and primary table.
 */
using PriraTor.Configuration.Models;

namespace PriraTor.LineItems
{
    public interface IGridDocument
    {
        string ColumnTotal(int output_column_index);
        int DataRowCount { get; }
        Grid<string> OutputData();
        string OutputText(string row_delimiter, string column_delimiter, bool output_headers, bool use_quoted_values);
        IGridProcessingTable Primary { get; }
        GridSourceTypes SourceType { get; }
    }
}
