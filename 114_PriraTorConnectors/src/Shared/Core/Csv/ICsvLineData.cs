namespace PriraTor.Connectors.Shared.Core.Csv
{
    /// <summary>
    /// a single line of csv data, offers access to its column values by name or index
    /// </summary>
    internal interface ICsvLineData
    {
        /// <summary>
        /// the value in the column called <paramref name="column_name"/>
        /// </summary>
        string ColumnValue(string column_name);

        /// <summary>
        /// the value in the column <paramref name="column_index"/>
        /// </summary>
        string ColumnValue(int column_index);
    }
}
