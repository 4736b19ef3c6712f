namespace PriraTor.Connectors.Shared.Core.Csv;

/// <summary>
/// CSV file line data which can be accessed by column name or number
/// </summary>
internal interface ICsvLineData
{
    /// <summary>
    /// Access the value of this column using the column name
    /// </summary>
    /// <param name="column_name">the column name</param>
    /// <returns>the value of this column</returns>
    string ColumnValue(string column_name);

    /// <summary>
    /// Access the value of this column using the column index number
    /// </summary>
    /// <param name="column_index">the column number</param>
    /// <returns>the value of this column</returns>
    string ColumnValue(int column_index);
}
