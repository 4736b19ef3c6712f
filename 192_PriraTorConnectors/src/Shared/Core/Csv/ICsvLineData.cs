namespace PriraTor.Connectors.Shared.Core.Csv;

/// <summary>
/// Allows for reading an individual line from the csv file
/// </summary>
internal interface ICsvLineData
{
    /// <summary>
    /// Gets the value of a column by name
    /// </summary>
    /// <param name="column_name">The name of the column</param>
    /// <returns>The value or null if unknown</returns>
    string ColumnValue(string column_name);

    /// <summary>
    /// Gets the value of a column by index
    /// </summary>
    /// <param name="column_index">The index of the column</param>
    /// <returns>The value or null if unknown</returns>
    string ColumnValue(int column_index);
}
