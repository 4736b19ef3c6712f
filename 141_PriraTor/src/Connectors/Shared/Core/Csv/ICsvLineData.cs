namespace PriraTor.Connectors.Shared.Core.Csv;

/// <summary>
///     Describes a row of data read from the CSV file
/// </summary>
internal interface ICsvLineData
{
    /// <summary>
    ///     Gets the column value by the column name
    /// </summary>
    string ColumnValue(string column_name);

    /// <summary>
    ///     Gets the column value by the column index
    /// </summary>
    string ColumnValue(int column_index);
}
