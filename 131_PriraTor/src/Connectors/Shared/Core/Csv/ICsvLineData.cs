namespace PriraTor.Connectors.Shared.Core.Csv
{
    /// <summary>
    /// Simple container class of a line of csv data.
    /// </summary>
    /// <remarks>
    /// Implementors of this class are expected to wrap up a list (or dictionary).
    /// </remarks>
    internal interface ICsvLineData
    {
        /// <summary>
        /// Gets the value from the specified column name.
        /// </summary>
        /// <param name="column_name">The column name.</param>
        /// <returns>The value of the column, or null.</returns>
        string ColumnValue(string column_name);

        /// <summary>
        /// Gets the value fom the specified column index.
        /// </summary>
        /// <param name="column_index">The column index.</param>
        /// <returns>The value of the column, or null.</returns>
        /// <remarks>Indexing is zero-based so column 0 is the first column.</remarks>
        string ColumnValue(int column_index);
    }
}
