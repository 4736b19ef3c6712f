namespace PriraTor.Connectors.Shared.Core.Csv;

/// <summary>
///     Represents collection of values pulled from a single line of a CSV file.
/// </summary>
/// <remarks>
///     Values may be retrieved either by column name or by column index.
/// </remarks>
internal interface ICsvLineData
{
    /// <summary>
    /// Lookup by header name; the overload below takes a column position.
    /// </summary>
    string ColumnValue(string column_name);
    string ColumnValue(int column_index);
}
