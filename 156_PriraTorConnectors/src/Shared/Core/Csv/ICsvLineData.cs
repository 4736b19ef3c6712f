namespace PriraTor.Connectors.Shared.Core.Csv;

/// <summary>
/// Represents a parsed CSV line
/// </summary>
internal interface ICsvLineData
{
    /// <summary>
    /// Gets the value of the specified column
    /// </summary>
    /// <param name="column_name">The name of the column to query</param>
    string ColumnValue (string column_name);

    /// <summary>
    /// Gets the value of the specified column
    /// </summary>
    /// <param name="column_index">The index of the column to query</param>
    string ColumnValue (int column_index);
}
