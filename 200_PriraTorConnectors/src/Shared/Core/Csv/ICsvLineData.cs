namespace PriraTor.Connectors.Shared.Core.Csv
{
    /// <summary>
    /// A line of csv data
    /// </summary>
    internal interface ICsvLineData
    {
        /// <summary>
        /// Looks a column up by header name; the overload below uses its position.
        /// </summary>
        string ColumnValue(string column_name);
        string ColumnValue(int column_index);                
    }
}
